/*
 * Enumerates the kinds of character objects as enhanced-enum instances, each pairing a key and
 * display name with a tag, a layer index and a prefab name. GetNewPlayer loads the prefab from
 * Public/Characters/ through BundlePatchManager, instantiates it and applies the tag, while the
 * flag properties and AniSetting choose behavior by comparing against the static instances.
 */
using EnhancedEnum;
using UnityEngine;
using Script.Data.Manager;

namespace Script.GameSystem.Manager
{
	/// <summary>
	/// Player type is a enhanced class that another player has inherited.
	/// </summary>
	public class PlayerType : EnumBaseType<PlayerType>
	{
		public static PlayerType Player = new PlayerType(1, "플레이어", "Player", "Player", "Player");
		public static PlayerType PlayerView = new PlayerType(2, "캐릭터 생성 플레이어", "AIPlayer", "PlayerUI", "Multi Player");
		/// <summary>
		/// UIPlayer and UIPlayerBtl use keys 3 and 4, so anything that looks up a type by key can
		/// tell them apart.
		/// </summary>
		public static PlayerType UIPlayer = new PlayerType(3, "UI 플레이어 (대기자세)", "UIPlayer", "PlayerUI", string.Empty);
		public static PlayerType UIPlayerBtl = new PlayerType(4, "UI 플레이어 (전투자세)", "UIPlayer", "PlayerUI", string.Empty);
        public static PlayerType UIFriendPlayer = new PlayerType(5, "UI 플레이어 (친구)", "UIPlayer", "PlayerUI", "Multi Player2");
		public static PlayerType SupportPlayer = new PlayerType(6, "동행 플레이어", "AIPlayer", "Player", "AI Player");
		public static PlayerType LeaguePlayer = new PlayerType(7, "리그 대전 플레이어", "AIPlayer", "Player", "AI Player PvP");
		public static PlayerType MultiPlayer = new PlayerType(8, "멀티 플레이어", "MultiPlayer", "Player", "Multi Player2");
		public static PlayerType TownMultiPlayer = new PlayerType(9, "마을 멀티 플레이어", "MultiPlayer", "Player", "Multi Player");
		public static PlayerType DirectionPlayer = new PlayerType(10, "디렉션 플레이어", "DirectionPlayer", "PlayerUI", string.Empty);
		public static PlayerType TestPlayer = new PlayerType(11, "테스트 플레이어", "UIPlayer", "PlayerUI", string.Empty);


		/// <summary>
		/// Tag is set on every instance GetNewPlayer creates and is what IsUI checks.
		/// </summary>
		public readonly string Tag;
		public readonly string PrefabName;
		public readonly int Layer;

		public PlayerType(int key, string value, string tag, string layerName, string prefabName)
			:base(key, value)
		{
			Tag = tag;
			// Resolved once when the static instances are created; Unity's NameToLayer gives -1
			// for a layer name that isn't defined.
			Layer = LayerMask.NameToLayer(layerName);
			PrefabName = prefabName;
		}

		/// <summary>
		/// 이펙트를 생성해야 하는 플레이어
		/// </summary>
		public bool IsMakeEffect
		{
			get
			{
				// Only these four types get effects; view, UI, town, direction and test types
				// don't.
				return this == Player || 
						this == SupportPlayer ||
                        this == LeaguePlayer || 
						this == MultiPlayer;
			}
		}

		/// <summary>
		/// 애니메이션 셋팅
		/// </summary>
		/// <param name="ani"></param>
		public void AniSetting(Animation ani, bool isBtl)
		{
			// TestPlayer always uses the battle idle; other types follow isBtl alone, since the
			// type itself isn't checked.
			if (this == TestPlayer || isBtl)
			{
				ani.clip = ani.GetClip("Idle_btl");
				ani.CrossFade("Idle_btl");
			}
			else
			{
				ani.clip = ani.GetClip("Idle_Weapon");
				ani.CrossFade("Idle_Weapon");
			}
		}

		/// <summary>
		/// Get를 하여 비교하여 실행해줌 , 성능을 위한 메서드
		/// </summary>
		/// <param name="tf_Parent"></param>
		public GameObject GetNewPlayer(Transform tf_Parent)
		{
            GameObject prefab = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Characters/" + PrefabName);
			GameObject go_Player = null;

			// Returns null when the prefab fails to load; the instance gets Tag but not Layer.
			if (prefab)
			{
				go_Player = Object.Instantiate(prefab) as GameObject;
				go_Player.tag = Tag;

				Transform tf_Player = go_Player.transform;
				// With a parent, local position, rotation and scale are reset so the player sits
				// at the parent's origin.
				if (tf_Parent)
				{
					tf_Player.parent = tf_Parent;
					tf_Player.localPosition = Vector3.zero;
					tf_Player.localRotation = Quaternion.identity;
					tf_Player.localScale = Vector3.one;
				}
			}

			return go_Player;
		}

		/// <summary>
		/// 포지션 값을 가지고 생성합니다 아이템 테스터 전용 
		/// </summary>
		/// <param name="vec"></param>
		public GameObject GetNewPlayer(Vector3 vec , Quaternion qua)
		{
            GameObject prefab = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Characters/" + PrefabName);
			GameObject go_Player = null;

			if (prefab)
			{
				// Placed at the given world position and rotation, with no parent.
				go_Player = Object.Instantiate(prefab , vec , qua) as GameObject;
				go_Player.tag = Tag;
			}

			return go_Player;
		}

		public bool IsUI
		{
			// True for the four types tagged UIPlayer: UIPlayer, UIPlayerBtl, UIFriendPlayer and
			// TestPlayer.
			get { return Tag == "UIPlayer"; }
		}
	}
}
