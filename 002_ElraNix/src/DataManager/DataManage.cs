/*
 * MonoBehaviour components holding string fields: a base with product_id, extended by login
 * credentials and house-type name, size and icon URL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DataManager
{	
	[SerializeField]
	public class DataManage : MonoBehaviour
	{
		public  string product_id;
	}
	
	public class LoginData : DataManage
	{
		public string user_name;
		public string user_password;
	}
	public class HouseTypedata : DataManage
	{
		public string housetype_name;
		public string housetype_size;
		public string housetype_icon_url;
	}
}
