namespace Script.UI.UIContainer
{
	using UnityEngine;
	using Script.UI.Base;
	using System.Collections.Generic;

	[System.Serializable]
	public class UIContainer
	{
		[SerializeField]
		List<string> keyList = new List<string>();
		[SerializeField]
		List<Component> valueList = new List<Component>();

		Dictionary<string, Component> containerDic;

		/// <summary>
		/// Pairs keys and values by index, stopping at the shorter list; a duplicate key throws.
		/// The lists are released afterwards, so Init runs only once per instance.
		/// </summary>
		public void Init()
		{
			containerDic= new Dictionary<string, Component>(keyList.Count);
			for (var i = 0; i < keyList.Count && i < valueList.Count; i++) {
				containerDic.Add (keyList [i], valueList [i]);
			}

			this.keyList = null;
			this.valueList = null;
		}

		/// <summary>
		/// 해당하는 key를 가진 value를 찾아 반환합니다.
		/// </summary>
		/// <returns>
		/// value가 이미 T타입인경우, 바로 반환합니다.
		/// 해당하는 key가 없거나, 타입 캐스팅을 실패할 경우, 예외를 발생시킵니다.
		/// </returns>
		/// <param name="key">Key.</param>
		/// <typeparam name="T">리턴타입</typeparam>

		public T Get<T> (string key) where T : Component
		{
			// Builds the dictionary on first use if Init has not been called.
			if (containerDic == null) {
				Init ();
			}
			if(!containerDic.ContainsKey(key))
				throw new System.Exception("해당하는 키를 찾을 수 없습니다. (not found key): " + key);

			// The value is cast to T only if it already is a T; no GetComponent lookup is made.
			if(!(containerDic[key] is T))
				throw new System.Exception("타입이 잘못 되었습니다. Component 타입 또는 GameObject 타입을 넣어주세요: " + typeof(T));

			return (T)containerDic[key];
		}
	}
}
