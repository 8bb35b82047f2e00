/*
 * Category tree node with an id and a name. Its children live in cat_id, which the category system
 * reads as categories, subcategories and then products.
 */
using System.Collections.Generic;
using UnityEngine;
using ElraNix;

/// <summary>
/// 标签信息，可以间接获取到摆放对象
/// </summary>
public class CategoryItem
{
    public string id, name;
    public List<CategoryItem> cat_id = new List<CategoryItem>();

   public CategoryItem(string id, string name)
    {
        this.id = id;
        this.name = name;
    }

    public CategoryItem()
    {
    }
}
