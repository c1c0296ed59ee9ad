/*
 * Holds one monster row's name id, prefab, group name and icon, which MonsterManageData copies.
 */
using Script.Data.DNData;

namespace Script.Data.Stage
{
	public class MonsterInfoData
	{
		public int NameID;

		public string PrefabName;

		public string MonsterGroupName;

		public string Icon;

		public MonsterInfoData( MonsterData data )
		{
			NameID = data.name_id;
			PrefabName = data.prefab_name;
			MonsterGroupName = data.monster_group_name;
			Icon = data.icon;
		}
	}
}
