/*
 * Keeps at most one spawned pet per character ID in a dictionary that persists across scene loads.
 * On each level load it destroys every pet on the title level or spawns the current character's
 * pet from its friend data in town. Support and league players are stored under negated IDs, so
 * their pets get keys apart from the positive ID of the local character. A separate UI path builds
 * a pet under a given anchor transform without registering it in the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pet 관리자
/// </summary>
public class PetManager : NonCreateSingleton<PetManager>
{
	public delegate void BlockIgnoreEvent( Collider col );
	public BlockIgnoreEvent OnBlockIgnore;

	/// <summary>
	/// Keys are character IDs, negated for AI players. createPet calls DestroyPet before adding a
	/// key, so Add never meets a duplicate key.
	/// </summary>
	private Dictionary<int, PetAI> petDic = new Dictionary<int, PetAI>(); // <ID, PetAI>

	// --------------------------------------------------------------------------------------------------------------

	private void Awake()
	{
		// The manager and its dictionary must outlive scene changes for OnLevelWasLoaded to find
		// and clean up pets from the previous level.
		DontDestroyOnLoad( gameObject );
	}

	private void OnLevelWasLoaded( int level )
	{
		// 타이틀 시 여기는 들어온다
		if( Script.GameSystem.Manager.LoadingManager.LevelIsTitle )
		{
			DestroyAll();
		}
		else if( Script.GameSystem.Manager.LoadingManager.LevelIsTown )
		{
			CreatePet( CharacterManager.Instance.m_FriendData );
		}
		else if( isPetRemoveAble() )
		{
			DestroyPet( SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID );
		}
	}

	public void CreatePet( int cid, DCharItem petItem, bool isAIPlayer = false )
	{
		if( !isPetCreateAble() ) return;

		// Forces a non-positive key, e.g. 7 becomes -7 and -7 stays -7. DestroyPet and GetPetAI
		// apply the same mapping, so callers must pass the same isAIPlayer flag to reach this pet.
		if( isAIPlayer ) cid = cid >= 0 ? -cid : cid;

		if( petItem.item_pos == Script.Data.Enum.ItemPos.PET ) createPet( cid, petItem );
	}

	public void CreatePet( FriendData fd )
	{
		DCharItem petItem = fd.GetEquipPet();
		if( petItem != null )
		{
			CreatePet( fd.CharacterID, petItem, fd.mPlayerType == Script.GameSystem.Manager.PlayerType.SupportPlayer || fd.mPlayerType == Script.GameSystem.Manager.PlayerType.LeaguePlayer );
		}
	}

	public void DestroyPet( int cid, bool isAIPlayer = false )
	{
		if( isAIPlayer ) cid = cid >= 0 ? -cid : cid;

		if( petDic.ContainsKey( cid ) )
		{
			Destroy( petDic[cid].gameObject );
			petDic.Remove( cid );
		}

	}

	public void CreatePetUI( string petName, Transform tfPet, bool initScale = false, bool isEmotion = false, bool isRun = false )
	{
		if( tfPet == null )
		{
			return;
		}

		int i, max;
		// Unity defers Destroy to the end of the frame, so childCount stays the same while the
		// loop runs and it visits each original child.
		for( i = 0, max = tfPet.childCount; i < max; i++ ) //프리팹에 탑재된 펫 제거
		{
			Destroy( tfPet.GetChild( i ).gameObject );
		}

		if( string.IsNullOrEmpty( petName ) ) //펫 없는 상태임
		{
			return;
		}

		GameObject pet = createPet( petName ); //펫 생성
		if( pet == null )
		{
			Constants.LogError( petName, "을 찾을 수 없습니다." );
			return;
		}

		pet.GetComponent<PetAI>().SetUI( true, isEmotion, isRun );

		//펫 붙이기
		Transform t = pet.transform;
		// The local pose is reset after parenting so the pet sits exactly on the anchor's origin.
		t.parent = tfPet;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		if( initScale ) t.localScale = Vector3.one;

		CharacterManager.SetLayerRecursively( t, tfPet.gameObject.layer );
	}


	public PetAI GetPetAI( int cid, bool isAIPlayer = false )
	{
		if( isAIPlayer ) cid = cid >= 0 ? -cid : cid;

		PetAI pet = null;
		if( petDic.ContainsKey( cid ) ) pet = petDic[cid];

		return pet;
	}


	public void SetIgnoreCollider( Collider col )
	{
		foreach( KeyValuePair<int, PetAI> pair in petDic )
		{
			// Makes every registered pet ignore the given collider. OnBlockIgnore covers the
			// opposite case, a pet created after a collider exists.
			Physics.IgnoreCollision( pair.Value.GetComponent<Collider>(), col, true );
		}
	}


	public void DestroyAll()
	{
		foreach( int key in petDic.Keys )
		{
			// The null check skips entries whose GameObject Unity has already destroyed, for
			// example during a scene unload.
			if( petDic[key] != null ) Destroy( petDic[key].gameObject );
		}

		petDic.Clear();
	}

	// --------------------------------------------------------------------------------------------------------------

	private void createPet( int cid, DCharItem petData )
	{
		// Removes any pet already registered under this key first, so equipping a new pet replaces
		// the old one.
		DestroyPet( cid );

		if( petData != null )
		{
			GameObject petObj = createPet( petData.mItem.icon );
			PetAI petAI = petObj.GetComponent<PetAI>();

			if( petAI != null )
			{
				petAI.SetPetData( cid, petData );
				petDic.Add( cid, petAI );

				// Listeners receive the new pet's collider, so they can tell physics to ignore
				// collisions with it.
				if( OnBlockIgnore != null ) OnBlockIgnore( petAI.GetComponent<Collider>() );
			}
			else Constants.LogError( "에러: ", petData.mItem.icon );
		}
	}


	private GameObject createPet( string petName )
	{
		// The folder is the text between the first and second underscores. For example,
		// "pet_dog_01" gives "dog_01" here, then "dog" below, and loads
		// "Public/Pet/dog/pet_dog_01". A name with no underscore keeps the whole name, because
		// IndexOf returns -1 and -1 + 1 = 0.
		string petDir = petName.Substring( petName.IndexOf( "_" ) + 1 );

		try
		{
			// If there is no second underscore, IndexOf returns -1 and Substring throws. The catch
			// logs the error, and petDir keeps everything after the first underscore.
			petDir = petDir.Substring( 0, petDir.IndexOf( "_" ) );
		}
		catch( System.Exception e )
		{
			Constants.LogError( petName + ", 에러: " + e.ToString() );
		}

		return BundlePatchManager.Instance.ResourcesLoadAndInstantiate<GameObject>( "Public/Pet/" + petDir + "/" + petName );
	}


	private bool isPetCreateAble()
	{
		return !Script.GameSystem.Manager.LoadingManager.LevelIsTitle;
	}


	private bool isPetRemoveAble()
	{
		return Script.GameSystem.Manager.LoadingManager.LevelIsTitle;
	}

	// --------------------------------------------------------------------------------------------------------------
}
