/*
 * Keeps local caches of friend lists per list type (own friends, incoming requests,
 * recommendations, search results), each with a count, and talks to the server over SFS protocols.
 * Send methods build keyed SFSObjects. The matching response handlers registered in addEvent
 * update the caches and then notify the UI through the public callbacks, mostly onUpdateFriendList
 * followed by onReceive. Paging is implicit: the next page number comes from how many entries are
 * already cached, so clearing a list with ResetFriendList makes the next request start again at
 * page 1. Accompany lists and friend battle info are not cached and go straight to their
 * callbacks.
 */
using System;
using System.Collections.Generic;
using Script.GameSystem.Manager.Base;
using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.UI.MessageBox;
using static Script.UI.WorldMap.AccompanyWindow;

namespace Script.GameSystem.Manager
{
	public class FriendManager : BaseManager<FriendManager>
	{
		#region 상수
		/// <summary>
		/// Page size also drives getCurPage, which works out the next page to request from the
		/// number of cached entries.
		/// </summary>
		public const int COUNT_OF_FRIEND_PER_PAGE = 5;	// 한페이지에서 보여주는 친구 숫자
		public const int LIMIT_OF_FRIEND = 30;	// 최대 친구 숫자
		public const int LIMIT_OF_FRIEND_REQUEST = 30;	// 최대 요청목록 숫자
		#endregion
		
		#region 델리게이트 & 이벤트
		public Action<bool> onUpdateFriendList;
		public Action<E_FriendAccType, List<DFriendAccInfo>, bool> onUpdateAccFriends { get; set; }
		public Action onFriendRequest;
		public Action<bool> onFriendRequestProc;
		public Action onFriendDelete;
		public Action onReceive;
		/// <summary>
		/// Custom accessors keep one copy per handler: adding a handler twice is ignored, and
		/// removing an unknown one does nothing. Order matters, because onResponseFriendInfo calls
		/// only the last handler in the list.
		/// </summary>
		public event Action<DCharBattleInfo> onShowFriendInfo
		{
			add
			{
				if (onShowFriendInfoList.Contains(value))
					return;
				
				onShowFriendInfoList.Add(value);
			}
			remove
			{
				if (!onShowFriendInfoList.Contains(value))
					return;
				
				onShowFriendInfoList.Remove(value);
			}
		}
		#endregion
		
		#region 멤버변수
		/// <summary>
		/// The MyFriend and Request lists grow by appending each page the server returns. Search
		/// and Recommand entries are rebuilt on each request.
		/// </summary>
		private Dictionary<E_FriendListType, List<DFriendInfo>>	friendDic = new Dictionary<E_FriendListType, List<DFriendInfo>>();	// 친구정보 딕셔너리
		/// <summary>
		/// Can differ from the list length: for MyFriend it holds the server's total, which may be
		/// larger than the number of loaded entries.
		/// </summary>
		private Dictionary<E_FriendListType, int> friendCountDic = new Dictionary<E_FriendListType, int>();	// 친구숫자 딕셔너리
		
		private List<Action<DCharBattleInfo>> onShowFriendInfoList = new List<Action<DCharBattleInfo>>();		// 보여줄 친구 정보 리스트, 여러 UI에서 여러번 각각의 리스폰스를 받을 수 있으므로 리스트로 함
		#endregion


		#region 오버라이딩
		/// <summary>
		/// FRIEND_INFO and FRIEND_INFO_BY_NAME share one handler, because both answer with the same
		/// battle info payload.
		/// </summary>
		protected override void addEvent()
		{
			Protocol.FRIEND_SEARCH.AddEvent(onResponseFriendSearch);
			Protocol.FRIEND_REQUEST.AddEvent(onResponseFriendRequest);
			Protocol.FRIEND_LIST.AddEvent(onResponseFriendList);
			Protocol.FRIEND_REQUEST_LIST.AddEvent(onResponseFriendRequestList);
			Protocol.FRIEND_RANDOM.AddEvent(onResponseFriendRandom);
			Protocol.FRIEND_REQUEST_PROC.AddEvent(onResponseFriendRequestProc);
			Protocol.FRIEND_INFO.AddEvent(onResponseFriendInfo);
			Protocol.FRIEND_INFO_BY_NAME.AddEvent(onResponseFriendInfo);
			Protocol.FRIEND_DELETE.AddEvent(onResponseFriendDelete);
			Protocol.RESULT_USER_DAILY_CALC.AddEvent(onResultUserDailyCalc);
			Protocol.FRIEND_ACCOMPANY_LIST.AddEvent(onFriendAccompanyList);
		}
		protected override void removeEvent()
		{
			Protocol.FRIEND_SEARCH.RemoveEvent(onResponseFriendSearch);
			Protocol.FRIEND_REQUEST.RemoveEvent(onResponseFriendRequest);
			Protocol.FRIEND_LIST.RemoveEvent(onResponseFriendList);
			Protocol.FRIEND_REQUEST_LIST.RemoveEvent(onResponseFriendRequestList);
			Protocol.FRIEND_RANDOM.RemoveEvent(onResponseFriendRandom);
			Protocol.FRIEND_REQUEST_PROC.RemoveEvent(onResponseFriendRequestProc);
			Protocol.FRIEND_INFO.RemoveEvent(onResponseFriendInfo);
			Protocol.FRIEND_INFO_BY_NAME.RemoveEvent(onResponseFriendInfo);
			Protocol.FRIEND_DELETE.RemoveEvent(onResponseFriendDelete);
			Protocol.RESULT_USER_DAILY_CALC.RemoveEvent(onResultUserDailyCalc);
			Protocol.FRIEND_ACCOMPANY_LIST.RemoveEvent(onFriendAccompanyList);
		}
		/// <summary>
		/// Only the list caches are cleared. DailyFriendDeleteRemain and the registered callbacks
		/// stay as they are.
		/// </summary>
		protected override void clearServerData()
		{
			friendDic.Clear();
			friendCountDic.Clear();
		}
		#endregion
		
		
		#region Public 함수
		// 친구리스트만 초기화
		public void ResetFriendList(E_FriendListType listType = E_FriendListType.MyFriend)
		{
			// The key is removed rather than emptied, because SendFriendList checks whether the
			// MyFriend key exists to decide its "2" flag.
			if (friendDic.ContainsKey(listType))
				friendDic.Remove(listType);
			if (friendCountDic.ContainsKey(listType))
				friendCountDic.Remove(listType);
		}
		
		// 친구정보 리스트를 갖고 옴
		public List<DFriendInfo> GetFriendList(E_FriendListType listType = E_FriendListType.MyFriend)
		{
			// Returns null when the list type has never been loaded or was reset, so callers must
			// check for null.
			if (!friendDic.ContainsKey(listType))
				return null;
			
			return friendDic[listType];
		}
		
		// 친구리스트의 총 숫자를 갖고옴
		public int GetTotalCount(E_FriendListType listType = E_FriendListType.MyFriend)
		{
			if (!friendCountDic.ContainsKey(listType))
				return 0;
			return friendCountDic[listType];
		}
		
		// 친구인지 검사
		public bool IsMyFriend(string nickName)
		{
			// Only the cached MyFriend entries that are loaded are searched, with an exact name
			// match. Friends on pages not yet fetched return false.
			List<DFriendInfo> list = GetFriendList();
			if (list == null)
				return false;
			
			foreach (var friendInfo in list)
			{
				if (friendInfo.name != nickName)
					continue;
				
				return true;
			}
			return false;
		}
		/// <summary>
		/// Both uid and cid must match the same entry.
		/// </summary>
		public bool IsMyFriend(int uid, int cid)
		{
			List<DFriendInfo> list = GetFriendList();
			if (list == null)
				return false;
			
			foreach (var friendInfo in list)
			{
				if (friendInfo.fuid != uid || friendInfo.fcid != cid)
					continue;
				
				return true;
			}
			return false;
		}

		/// <summary>
		/// 후원 정보를 전달받을 시 친구 데이터에 후원 대기 시간을 갱신한다.
		/// </summary>
		/// <param name="fuid">후원 친구 유니크 아이디.</param>
		/// <param name="dt">row_date.</param>
		public void UpdateFriendDT(int fuid, long dt)
		{
			// Only the first cached MyFriend entry with this fuid is changed, matched without cid.
			// The object is edited in place, so any UI holding the same DFriendInfo sees the new
			// time.
			var curFriendList = GetFriendList();
			if (curFriendList == null)
				return;

			DFriendInfo friend = curFriendList.Find(a => a.fuid == fuid);
			if (friend == null)
				return;

			friend.fp_unlock_datetime = dt;
		}
		#endregion
		
		
		#region SEND 함수
		// 친구검색 Send
		public void SendFriendSearch(string nickName)
		{
			// The search cache is dropped before sending, so the response builds a fresh list that
			// holds only this search's result.
			ResetFriendList(E_FriendListType.Search);
			
			SFSObject sendData = SFSObject.NewInstance();
			sendData.PutUtfString("1", nickName);
			Protocol.FRIEND_SEARCH.Send(sendData);
		}
		// 친구신청 Send
		public void SendFriendRequest(int fuid, int fcid)	
		{
			SFSObject sendData = SFSObject.NewInstance();
			sendData.PutInt("1", fuid);
			sendData.PutInt("2", fcid);
			Protocol.FRIEND_REQUEST.Send(sendData);
		}
		// 친구신청 Send
		public void SendFriendRequest(string charName)
		{
			SFSObject sendData = SFSObject.NewInstance();
			sendData.PutUtfString("3", charName);
			Protocol.FRIEND_REQUEST.Send(sendData);
		}
		// 친구,추천,신청 리스트 Send
		public void SendFriendList(E_FriendListType listType = E_FriendListType.MyFriend)
		{
			// Search lists are not paged and have no protocol in getProtocol, so nothing is sent
			// for them here.
			if (listType == E_FriendListType.Search)
				return;
			
			// Next page = cached pages + 1. With 0 cached entries it sends 1, with 5 it sends 2,
			// and with 7 it sends (7+4)/5+1 = 3.
			byte curPage = (byte)(getCurPage(listType)+1);
			// For Request the switch adds no fields, so FRIEND_REQUEST_LIST is sent with an empty
			// object.
			Protocol protocol = getProtocol(listType);
			SFSObject sendData = SFSObject.NewInstance();
			switch (listType)
			{
				case E_FriendListType.MyFriend:
					sendData.PutByte("1", (byte)curPage);
					// The flag is 1 when no MyFriend list is cached (first load or after a reset)
					// and 0 when adding further pages.
					sendData.PutByte("2", (byte)(friendDic.ContainsKey(listType) ? 0 : 1));
					break;
					
				case E_FriendListType.Recommand:
					sendData.PutByte("1", curPage);
					break;
			}
			protocol.Send(sendData);
		}
		// 친구요청수락 Send
		public void SendFriendRequestProc(int seq, bool isAccept)
		{
			SFSObject sendData = SFSObject.NewInstance();
			sendData.PutInt("1", seq);
			sendData.PutByte("2", (byte)(isAccept ? 1 : 0));
			Protocol.FRIEND_REQUEST_PROC.Send(sendData);
		}
		// 친구정보 Send
		public void SendFriendInfo(int fuid, int fcid)
		{
			SFSObject sendData = SFSObject.NewInstance();
			sendData.PutInt("1", fuid);
			sendData.PutInt("2", fcid);
			Protocol.FRIEND_INFO.Send(sendData);
		}
		// 친구정보 Send By Name
		public void SendFriendInfo(string nickName)
		{
			SFSObject sendData = SFSObject.NewInstance();
			sendData.PutUtfString("1", nickName);
			Protocol.FRIEND_INFO_BY_NAME.Send(sendData);
		}
		// 친구 삭제 Send
		public void SendFriendDelete(int fuid, int fcid)
		{
			// The remaining count is local: it is set by the RESULT_USER_DAILY_CALC response and
			// lowered after each successful delete. At 0, notice A577 is shown and no request is
			// sent.
			if (DailyFriendDeleteRemain <= 0)
			{
				LocalUtil.ShowNotice(E_LocalizeKey.A577);
				return;
			}
			
			SFSObject sendData = SFSObject.NewInstance();
			sendData.PutInt("1", fuid);
			sendData.PutInt("2", fcid);
			Protocol.FRIEND_DELETE.Send(sendData);
		}

		/// <summary>
		/// 동행 친구 리스트 요청.
		/// </summary>
		/// <param name="accType"><see cref="E_FriendAccType"/></param>
		/// <param name="page">요청 페이지.</param>
		public void SendFriendGMAccompanyList(E_FriendAccType accType, byte page)
		{
			SFSObject sendData = SFSObject.NewInstance();
			switch (accType)
			{
				// The page goes under a different key for each type, and the response uses keys
				// "1" and "3" in the same way to tell the two apart. Any other type sends an empty
				// object.
				case E_FriendAccType.MyFriends: sendData.PutByte("1", page); break;
				case E_FriendAccType.GMFriends: sendData.PutByte("2", page); break;
			}
			Protocol.FRIEND_ACCOMPANY_LIST.Send(sendData);
		}

		/// <summary>
		/// 일일 친구 삭제 횟수.
		/// </summary>
		public byte DailyFriendDeleteRemain { get; set; }
		#endregion
		
		
		#region Response 함수
		// 친구신청 검색 Response
		private void onResponseFriendSearch(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				E_FriendListType listType = E_FriendListType.Search;
				if (!friendDic.ContainsKey(listType))
					friendDic.Add(listType, new List<DFriendInfo>());
				
				// A search returns at most one result, under "1". When it is missing, the
				// not-found box is shown and the count becomes the list size.
				if (sfsObject.ContainsKey("1"))
					friendDic[listType].Add(new DFriendInfo(sfsObject.GetSFSObject("1"), E_FriendUIBarType.Request));	// 검색 응답에 타입은 항상 Request이다
				else
					MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A664));	// 존재하지 않습니다.
				
				setCount(listType, friendDic[listType].Count);
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
			
			// Runs on success and on failure alike, so the UI is always refreshed without a widget
			// reset.
			onUpdateFriendList.Execute(false);
			CustomUtils.Execute(onReceive);
		}
		
		// 친구신청 Response
		private void onResponseFriendRequest(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// The server echoes the target's ids. Removing them from the recommend and search
				// caches keeps the same character from being offered again, and each removal
				// lowers that list's count.
				int fuid = sfsObject.GetInt("1");
				int fcid = sfsObject.GetInt("2");
				removeFriendInfo(E_FriendListType.Recommand, fuid, fcid);	// 추천목록에서 제거
				removeFriendInfo(E_FriendListType.Search, fuid, fcid);	// 검색목록에서 제거
				
				onFriendRequest.Execute();	// 나의 요청목록은 다시 Send하지 않는다 - 타인에게 요청 보냈고, 나의 요청 목록에는 영향을 끼치지 않을 것이므로
			}
			else if (rCode == ResultCode.ALREADY_EXISTS)
			{
				MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A425));
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
			
			onUpdateFriendList.Execute(false);
			CustomUtils.Execute(onReceive);
		}
		
		// 친구목록(내친구목록) Response
		private void onResponseFriendList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			bool isNeedReset = false;	// 초기화가 필요한가? - 정수일 때의 리스폰스를 받았을 때는 true, 이외엔 무조건 false
			if (isSuccess)
			{
				E_FriendListType listType = E_FriendListType.MyFriend;
				if (!friendDic.ContainsKey(listType))
					friendDic.Add(listType, new List<DFriendInfo>());
				
				if (sfsObject.ContainsKey("1"))	// 친구목록
				{
					// Entries are appended to what is already cached, so each page response
					// extends the list.
					var friendArr = sfsObject.GetSFSArray("1");
					for (int i = 0; i < friendArr.Count; i++)
						friendDic[listType].Add(new DFriendInfo(friendArr.GetSFSObject(i), E_FriendUIBarType.Delete));
				}
				
				if (sfsObject.ContainsKey("2"))	// 친구숫자
				{
					// The total comes from the server as a byte, not from the list length. For
					// example, 12 friends with one page loaded gives a count of 12 and 5 entries.
					int totalCount = sfsObject.GetByte("2");
					setCount(listType, totalCount);
				}
				
				if (sfsObject.ContainsKey("3"))	// 초기화 필요 - 낱개로 변경되는 경우 위젯을 초기화해줘야 하므로
				{
					isNeedReset = sfsObject.GetByte("3") == 1;
				}
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
			
			// Passes on the server's reset flag, so the UI rebuilds its widgets only when "3" was
			// 1.
			onUpdateFriendList.Execute(isNeedReset);
			CustomUtils.Execute(onReceive);
		}
		
		// 친구요청목록 Response
		private void onResponseFriendRequestList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				E_FriendListType listType = E_FriendListType.Request;
				if (!friendDic.ContainsKey(listType))
					friendDic.Add(listType, new List<DFriendInfo>());
				
				if (sfsObject.ContainsKey("1"))	// 친구목록
				{
					var friendArr = sfsObject.GetSFSArray("1");
					for (int i = 0; i < friendArr.Count; i++)
						friendDic[listType].Add(new DFriendInfo(friendArr.GetSFSObject(i), E_FriendUIBarType.Accept_Reject));
				}
				
				// Unlike MyFriend, this count is the number of loaded entries, not a server total.
				setCount(listType, friendDic[listType].Count);
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
			
			onUpdateFriendList.Execute(false);
			CustomUtils.Execute(onReceive);
		}
		
		// 친구추천목록 Response
		private void onResponseFriendRandom(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				E_FriendListType listType = E_FriendListType.Recommand;
				if (!friendDic.ContainsKey(listType))
					friendDic.Add(listType, new List<DFriendInfo>());
				
				if (sfsObject.ContainsKey("1"))	// 친구목록
				{
					var friendArr = sfsObject.GetSFSArray("1");
					// Recommendations replace the previous set instead of appending. When "1" is
					// missing, the old entries are kept.
					friendDic[listType].Clear();
					for (int i = 0; i < friendArr.Count; i++)
						friendDic[listType].Add(new DFriendInfo(friendArr.GetSFSObject(i), E_FriendUIBarType.Request));
				}
				
				setCount(listType, friendDic[listType].Count);
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
			
			onUpdateFriendList.Execute(false);
			CustomUtils.Execute(onReceive);
		}
		
		// 친구요청수락 Response
		private void onResponseFriendRequestProc(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// Requests are found by seq, not by uid/cid, so the seq overload of
				// removeFriendInfo is used.
				int seq = sfsObject.GetInt("1");
				bool isAccept = sfsObject.GetByte("2") == 1;
				
				removeFriendInfo(E_FriendListType.Request, seq);	// 요청목록에서 제거
				// Accepting a request drops the MyFriend cache, so the next SendFriendList starts
				// from page 1 with flag 1 and picks up the new friend.
				if (isAccept)	// 수락했으면 내친구목록은 reset
					ResetFriendList(E_FriendListType.MyFriend);
				
				onFriendRequestProc.Execute(isAccept);	// 나의 친구목록은(수락후) 다시 Send하지 않는다 - 이후 수동으로 타임펙션이 있어야 하므로 UI에서 명시적으로 Send
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
			onUpdateFriendList.Execute(false);
			CustomUtils.Execute(onReceive);
		}
		
		// 친구정보 Response
		private void onResponseFriendInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				if (sfsObject.ContainsKey("1"))
				{
					ISFSObject battleInfo = sfsObject.GetSFSObject("1");
				
					// Item IDs from keys "7" and "8" and from key "4" of each entry under "14" are
					// handed to ItemDataManager.ReadItemList before DCharBattleInfo is built from
					// the same object.
					List<int> needItemIDList = new List<int>();
					needItemIDList.Add(battleInfo.GetInt("7"));
					needItemIDList.Add(battleInfo.GetInt("8"));
					if (battleInfo.ContainsKey("14"))
					{
						ISFSArray Equip_ArmorInfo = battleInfo.GetSFSArray("14");
						for (int i = 0; i < Equip_ArmorInfo.Count; i++)
							needItemIDList.Add(Equip_ArmorInfo.GetSFSObject(i).GetInt("4"));
					}
					
					NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(needItemIDList);
					
					// Only the most recently added handler receives the info, so the newest
					// subscribed UI gets the response. This handler does not call
					// onUpdateFriendList.
					int onShowFriendInfoListCount = onShowFriendInfoList.Count;
					DCharBattleInfo dCharBattleInfo = new DCharBattleInfo(battleInfo);
					if (onShowFriendInfoListCount > 0)
						onShowFriendInfoList[onShowFriendInfoListCount-1].Execute(dCharBattleInfo);
				}
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
			
			CustomUtils.Execute(onReceive);
		}
		
		// 친구삭제 Response
		private void onResponseFriendDelete(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// The local daily allowance is lowered as soon as the server reports success.
				DailyFriendDeleteRemain -= 1;

				int fuid = sfsObject.GetInt("1");
				int fcid = sfsObject.GetInt("2");
				removeFriendInfo(E_FriendListType.MyFriend, fuid, fcid);	// 내친구목록에서 제거
				
				onFriendDelete.Execute();
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
			onUpdateFriendList.Execute(false);
			CustomUtils.Execute(onReceive);
		}
		
		// 일일 친구 삭제 횟수 Response
		private void onResultUserDailyCalc(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// Only key "2" is read from the daily calculation result. onReceive fires even
				// when the call failed.
				byte deleteLeft = sfsObject.GetByte("2");
				DailyFriendDeleteRemain = deleteLeft;
			}
			CustomUtils.Execute(onReceive);
		}

		/// <summary>
		/// 동행 친구 List Response.
		/// </summary>
		private void onFriendAccompanyList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			// Key "1" holds own friends and "3" holds GM friends. The presence of "2" or "4" marks
			// that another page exists. With neither key, an empty MyFriends list with isNext
			// false is reported. onReceive is not called here.
			if (isSuccess)
			{
				var accType = E_FriendAccType.MyFriends;
				bool isNext = false;
				ISFSArray friendList = null;

				if (sfsObject.ContainsKey("1"))
				{
					accType = E_FriendAccType.MyFriends;
					friendList = sfsObject.GetSFSArray("1");
					isNext = sfsObject.ContainsKey("2");
				}
				else if (sfsObject.ContainsKey("3"))
				{
					accType = E_FriendAccType.GMFriends;
					friendList = sfsObject.GetSFSArray("3");
					isNext = sfsObject.ContainsKey("4");
				}

				int count = friendList != null ? friendList.Count : 0;
				var accInfoList = new List<DFriendAccInfo>(count);
				for (int i = 0; i < count; ++i)
				{
					accInfoList.Add(new DFriendAccInfo(friendList.GetSFSObject(i)));
				}
				
				onUpdateAccFriends.Execute(accType, accInfoList, isNext);
			}
			else
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
		}

		/// <summary>
		/// Builds accompany entries from the array under key; returns null when that key has no
		/// array.
		/// </summary>
		private List<DFriendAccInfo> processAccFriends(SFSObject sfsObject, string key)
		{
			var sfsArray = sfsObject.GetSFSArray(key);
			if (sfsArray == null)
				return null;

			var friendList = new List<DFriendAccInfo>(sfsArray.Count);
			for (int i = 0; i < sfsArray.Count; ++i)
			{
				friendList.Add(new DFriendAccInfo(sfsArray.GetSFSObject(i)));
			}

			return friendList;
		}
		#endregion
		
		
		#region Private 함수(static 아님)
		// 리스트 타입에 맞는 프로토콜 갖고옴
		private Protocol getProtocol(E_FriendListType listType)
		{
			// Search and any other type map to null.
			switch (listType)
			{
				case E_FriendListType.MyFriend:		return Protocol.FRIEND_LIST;
				case E_FriendListType.Request:		return Protocol.FRIEND_REQUEST_LIST;
				case E_FriendListType.Recommand:	return Protocol.FRIEND_RANDOM;
			}
			
			return null;
		}
		
		// 현재 페이지 갖고옴 - 리스트에 등록된 갯수만큼 계산해서 갖고옴
		private int getCurPage(E_FriendListType listType)
		{
			List<DFriendInfo> list = GetFriendList(listType);
			int curCount = list != null ? list.Count : 0;
			// Ceiling division by the page size: 0 gives 0, 1 to 5 give 1, 6 to 10 give 2.
			return (curCount+COUNT_OF_FRIEND_PER_PAGE-1) / COUNT_OF_FRIEND_PER_PAGE;
		}
		
		// 리스트에서 fuid, fcid 에 맞는 정보를 제거
		private void removeFriendInfo(E_FriendListType listType, int fuid, int fcid)
		{
			List<DFriendInfo> list = GetFriendList(listType);
			if (list == null)
				return;
			
			DFriendInfo info = list.Find(a => a.fuid == fuid && a.fcid == fcid);
			if (info == null)
				return;
			
			
			list.Remove(info);
			int count = GetTotalCount(listType);
			// The stored total drops by one, for example from 12 to 11. setCount keeps it at 0 or
			// above when no count was stored.
			setCount(listType, --count);
		}
		
		// 리스트에서 seq 값에 해당하는 정보를 제거
		private void removeFriendInfo(E_FriendListType listType, int seq)
		{
			List<DFriendInfo> list = GetFriendList(listType);
			if (list == null)
				return;
			
			// The first entry with this seq is removed, and the count is lowered the same way as
			// in the uid/cid overload.
			DFriendInfo info = list.Find(a => a.seq == seq);
			if (info == null)
				return;
			
			
			list.Remove(info);
			int count = GetTotalCount(listType);
			setCount(listType, --count);
		}
		
		// 리스트 설정 - 숫자 음수는 0으로 바꿈
		private void setCount(E_FriendListType listType, int count)
		{
			// Negative counts are stored as 0, so GetTotalCount never returns a negative value.
			if (count < 0)
				count = 0;
			
			if (friendCountDic.ContainsKey(listType))
				friendCountDic[listType] = count;
			else
				friendCountDic.Add(listType, count);
		}
		#endregion
	}
}
