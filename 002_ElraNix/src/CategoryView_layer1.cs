/*
 * Rebuilds a column of root-category buttons from the shared CategorySystem.s_categorys list, once
 * in Start and again whenever a fixed-step poll finds CategorySystem.s_sourcedata_changed set.
 * Each rebuild destroys the old buttons under CategoryRootUI and creates one
 * CategoryView_layer1_Button per root item.
 */
using System.Collections.Generic;
using UnityEngine;

public class CategoryView_layer1 : MonoBehaviour {

    public Transform CategoryRootUI;
    public CategoryView_layer1_Button CategoryRootPrfab;

    

    float time;

    public void RefreshCategoryRootUI()
    {
        if (CategoryRootUI != null)
        {

            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // this loop and every old child is reached.
            for (int i = 0; i < CategoryRootUI.childCount; i++)
            {
                Destroy(CategoryRootUI.GetChild(i).gameObject);
            }
        }


            List<CategoryItem> roots = CategorySystem.s_categorys;

            if(roots != null)
            {
                for (int i = 0; i < roots.Count; i++)
                {
                    CategoryView_layer1_Button view = Instantiate(CategoryRootPrfab);
                    view.transform.SetParent(CategoryRootUI);

                    view.setCategoryData(roots[i]);
                }
            }


         

            Debuger.Log("更新了界面");

    }

	// Use this for initialization
	void Start () {
        Debuger.Log("获取信息");
        RefreshCategoryRootUI();

	}

    private void FixedUpdate()
    {
        // Fixed time is added up so the change flag is checked about every 0.1 s instead of on
        // every fixed step; the flag is cleared before the refresh, so one change causes one
        // rebuild.
        if (time < 0.1)
        {
            time += Time.fixedDeltaTime;
        }
        else
        {
            time = 0;

            if (CategorySystem.s_sourcedata_changed)
            {
                CategorySystem.s_sourcedata_changed = false;

                print("数据已经改变");
                RefreshCategoryRootUI();
            }
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
