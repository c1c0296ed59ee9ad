/*
 * Shows one friend list at a time (own friends, requests, recommendations or search results) in a
 * paged wrap-content list and keeps it in step with FriendManager. Changing mListType toggles the
 * recommend and search panels, moves the description label and list anchor, then fills the list
 * from FriendManager's cached list, or calls SendFriendList when nothing is cached. Showing the
 * window clears the paging flags and the own-friend cache before requesting the current list, and
 * the wrap helper's paging callback requests further pages the same way. Per-type has-next flags
 * live in hasNextPageDic, which must hold every E_FriendListType key before UpdateData reads it.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Common;
using Script.UI.Friend.Data;
using UnityEngine;

namespace Script.UI.Friend
{
    public class FriendManageWindow : Base.WindowObject
    {
        private UIPanel panel;
        private UIButtonHelper btnRefresh;
        private UIButtonHelper btnSearch;
        private UIInput Input;
        private GameObject goRecommand;
        private GameObject goSearch;
        private UILabel labelDescription;
        private Transform labelTransform;
        private UIWrapContentAdvancedTwo wrapContent;
        private UIWrapContentTwoHelper<FriendManageBar, DFriendInfo> wrapContentHelper;
        private E_FriendListType listType;
        private int friendCount;
        private string searchName;

        /// <summary>
        /// Set on every tab change and cleared after the first fill of a non-search list, so only
        /// that first SetData asks the helper to sort; while Search is shown it stays true.
        /// </summary>
        private bool isSort = true;
        /// <summary>
        /// Paging flag per list type. It is seeded with false for every enum value in init and
        /// initData because the indexer read in UpdateData throws for a missing key.
        /// </summary>
        private System.Collections.Generic.Dictionary<E_FriendListType, bool> hasNextPageDic = new System.Collections.Generic.Dictionary<E_FriendListType, bool> ();

        /// <summary>
        /// Assigning the current type does nothing. Otherwise the sort flag is re-armed, the panels
        /// and layout switch, and the list is refilled for the new type.
        /// </summary>
        public E_FriendListType mListType {
            set {
                if (listType == value)
                    return;
                listType = value;
                isSort = true;
                updateWindow ();
                UpdateData ();
            }
        }

        protected override void init ()
        {
            panel = GetUIContainer.Get<UIPanel> ("ListPanel");
            btnRefresh = GetUIContainer.Get<UIButtonHelper> ("BtnRefresh");
            btnSearch = GetUIContainer.Get<UIButtonHelper> ("BtnSearch");
            Input = GetUIContainer.Get<UIInput> ("InputText");
            goRecommand = GetUIContainer.Get<Transform> ("Recommand").gameObject;
            goSearch = GetUIContainer.Get<Transform> ("Search").gameObject;
            labelDescription = GetUIContainer.Get<UILabel> ("LabelDescription");
            labelTransform = labelDescription.transform;
            wrapContent = GetUIContainer.Get<UIWrapContentAdvancedTwo> ("WrapContent");
            wrapContentHelper = UIWrapContentTwoHelper<FriendManageBar, DFriendInfo>.NewInstance (wrapContent);
            wrapContentHelper.onUpdatePaging = sendFriendList;

            // Each bar subscribes to the tab window's toggle event, so connection checking is off
            // only while Recommand is the chosen tab. The local copy makes each lambda hold its
            // own bar.
            foreach (FriendManageBar tempBar in wrapContentHelper.GetListT()) {
                FriendManageBar tempBarIns = tempBar;
                Script.UI.Base.UIManagerSingleton<FriendUIManager>.Instance.GetWindow<FriendTabWindow> ().onChangeToggle += delegate(E_FriendListType type) {
                    tempBarIns.UseConnectCheck = type != E_FriendListType.Recommand;
                };
            }

            EventDelegate.Add (btnRefresh.onClick, onClickedBtnRefresh); 
            EventDelegate.Add (btnSearch.onClick, onClickedBtnSearch); 

            var iter = System.Enum.GetValues (typeof(E_FriendListType)).GetEnumerator ();
            while (iter.MoveNext()) {
                hasNextPageDic.Add ((E_FriendListType)iter.Current, false);
            }
            // Lays out the panels for the starting listType before any data arrives.
            updateWindow ();
        }

        protected override void destroy ()
        {
            // Resets the request and search lists held by FriendManager when this window is torn
            // down.
            if (FriendManager.Instance == null) { return; }
            FriendManager.Instance.ResetFriendList (E_FriendListType.Request);
            FriendManager.Instance.ResetFriendList (E_FriendListType.Search);
        }

        protected override void overrideShowWindow (bool show)
        {
            // Order matters: initData clears the paging flags and the own-friend list before the
            // current type is requested again.
            if (show) {
                initData ();
                sendFriendList ();
            }
        }

        protected override void onLocalize ()
        {
            wrapContentHelper.PagingLocalKey = E_LocalizeKey.A870;
            btnRefresh.LocalKey = E_LocalizeKey.A441;
            btnSearch.LocalKey = E_LocalizeKey.A442;
            Input.defaultText = LocalUtil.ToText (E_LocalizeKey.A443);
            updateDescriptionLabel ();
        }

        private void onClickedBtnRefresh ()
        {
            if (FriendManager.Instance == null) { return; }
            SoundManager.Instance.PlayEffect (E_SoundPath.BtnSelect01);
            // The recommended list is reset first, and then the current type is requested again.
            FriendManager.Instance.ResetFriendList (E_FriendListType.Recommand);
            sendFriendList ();
        }

        private void onClickedBtnSearch ()
        {
            if (FriendManager.Instance == null) { return; }
            SoundManager.Instance.PlayEffect (E_SoundPath.BtnSelect01);

            string inUserName = Input.value;
            // Empty input, or the same name as the last search, sends nothing, but the button
            // sound has already played. Example: searching "abc" twice in a row sends one request.
            if (string.IsNullOrEmpty (inUserName))
                return;

            if (searchName == inUserName)
                return;

            searchName = inUserName;
            FriendManager.Instance.SendFriendSearch (searchName);
        }

        /// <summary>
        /// Stores the flag under the type showing now, so it must be called before listType
        /// changes. UpdateData passes it on to the helper.
        /// </summary>
        public void SetHasNext (bool hasNextPage)
        {
            hasNextPageDic [listType] = hasNextPage;
        }

        public void UpdateData ()
        {
            if (FriendManager.Instance == null) { return; }

            // A missing list for any type but Search triggers a request instead of a fill. A
            // Search list goes to the helper even when it is null.
            var list = FriendManager.Instance.GetFriendList (listType);
            if (listType != E_FriendListType.Search && list == null) {
                sendFriendList ();
            } else {
                // Only types other than Search and Recommand refresh friendCount, which the
                // description label shows.
                if (listType != E_FriendListType.Search && listType != E_FriendListType.Recommand) {
                    friendCount = FriendManager.Instance.GetTotalCount (listType);
                }

                wrapContentHelper.SetData (list, isSort, hasNextPageDic [listType]);
                if (listType != E_FriendListType.Search) {
                    isSort = false;
                }
            }
            // The label refreshes on both branches, so it matches the current type even while a
            // request is pending.
            updateDescriptionLabel ();
        }

        private void updateWindow ()
        {
            goRecommand.SetActive (listType == E_FriendListType.Recommand);
            goSearch.SetActive (listType == E_FriendListType.Search);
            updatePosition ();
        }

        private void initData ()
        {
            hasNextPageDic.Clear ();
            var iter = System.Enum.GetValues (typeof(E_FriendListType)).GetEnumerator ();
            while (iter.MoveNext()) {
                hasNextPageDic.Add ((E_FriendListType)iter.Current, false);
            }

            if (FriendManager.Instance == null) { return; }
            FriendManager.Instance.ResetFriendList (E_FriendListType.MyFriend);
        }

        private void sendFriendList ()
        {
            if (FriendManager.Instance == null) { return; }
            FriendManager.Instance.SendFriendList (listType);
        }

        /// <summary>
        /// Search drops the label by 100 units (y 128 to 28) and lowers the panel's top anchor by
        /// the same amount (-132 to -232). MyFriend, Request and Recommand share the upper layout,
        /// and a type with no case falls back to zero for both.
        /// </summary>
        private void updatePosition ()
        {
            Vector3 labelPosition = Vector3.zero;
            int anchorSize = 0;

            switch (listType) {
            case E_FriendListType.MyFriend:
            case E_FriendListType.Request:
            case E_FriendListType.Recommand:
                labelPosition = new Vector3 (-365f, 128f, 0f);
                anchorSize = -132;
                break;
            case E_FriendListType.Search:
                labelPosition = new Vector3 (-365f, 28f, 0f);
                anchorSize = -232;
                break;
            default:
                break;
            }

            labelTransform.localPosition = labelPosition;
            panel.topAnchor.absolute = anchorSize;
            // Started by name, so this string must match the WaitForFrame method name.
            StartCoroutine ("WaitForFrame");
        }

        /// <summary>
        /// Waits one frame so the moved anchor takes effect before the wrap content recomputes its
        /// first and last items and re-sorts for the current scroll position.
        /// </summary>
        private System.Collections.IEnumerator WaitForFrame ()
        {
            yield return null;
            wrapContent.SetFirstLast ();
            wrapContent.SortBasedOnScrollMovement ();
            RefreshWindow ();
        }

        private void updateDescriptionLabel ()
        {
            // MyFriend and Request pass friendCount and the constant 30 as format arguments;
            // Search shows the last name searched.
            switch (listType) {
            case E_FriendListType.MyFriend:
                labelDescription.text = LocalUtil.ToText (E_LocalizeKey.A444, friendCount, 30);
                break;
            case E_FriendListType.Request:
                labelDescription.text = LocalUtil.ToText (E_LocalizeKey.A663, friendCount, 30);
                break;
            case E_FriendListType.Recommand:
                labelDescription.text = LocalUtil.ToText (E_LocalizeKey.A445);
                break;
            case E_FriendListType.Search:
                labelDescription.text = LocalUtil.ToText (E_LocalizeKey.A446, searchName);
                break;
            default:
                break;
            }
        }
    }
}
