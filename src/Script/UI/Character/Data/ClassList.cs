/*
 * Holds a list of class entries, a list of toggles and the selected class, with no logic of its
 * own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Character.Data
{
	public class ClassList : MonoBehaviour
	{
		public ClassData selected;

		public List<ClassData> dataList = new List<ClassData>();

		public List<UIToggle> toogleList = new List<UIToggle>();

		public ClassList()
		{
		}
	}
}
