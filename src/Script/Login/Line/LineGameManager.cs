/*
 * Wraps the LGCoreLite SDK for LINE login, notices, profiles, friend queries and messages, and
 * also drives the game server's LINE friend list, invite and timeline requests through Protocol
 * and SFSObject payloads. SDK results arrive in callbacks that are re-posted to the Unity main
 * thread through MainThreadDispatcher and then passed on through the public delegate fields. Init
 * must succeed first: it registers the server handlers, resets the friend caches and installs the
 * static SDK callbacks. Login calls Init when needed, and nearly every other call returns at once
 * until a successful login result sets isLogined. Server responses carry no request type or
 * account key, so the handlers rely on lastSendType and lastInviteAccountKey, which the matching
 * Send methods record.
 */
using LGCoreLite;
using Script.UI.MessageBox;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Script.Login.Line
{
    /// <summary>
    /// Runs as a Unity component: it uses OnDestroy, OnApplicationPause and StartCoroutine, so the
    /// coroutine-based "All" queries only work while its GameObject is active.
    /// </summary>
    public class LineGameManager : Singleton<LineGameManager>
    {
        #region Variables

        #region Line SDK Variables

        /// <summary>
        /// Passed unchanged to core.init together with logLevel and timeoutInterval. As public
        /// fields, all three can be set on the component in the inspector.
        /// </summary>
        public string appId = "YOUR_LINE_APP_ID";
        public int timeoutInterval = 20;
        public LGCLogLevel logLevel = LGCLogLevel.warning;
        /// <summary>
        /// Raised on the main thread with a LineUserAuth when the login result is SUCCESS with auth
        /// info, and with null for every other login outcome except a FAILURE that has no error
        /// object. Init adds one handler of its own to it.
        /// </summary>
        public Action<LineUserAuth> OnLogin;
        public Action<NotificationPayload> OnGetNotice;
        public Action<LineUserProfile> OnGetUserProfile;
        /// <summary>
        /// Raised from the litmus-state callback with Cheat, Clear or Root, depending on the state
        /// the SDK reports.
        /// </summary>
        public Action<E_CheatingState> OnCheatingDetect;
        /// <summary>
        /// Receives one page from GetLineFriends, together with the offset, limit and total that
        /// the SDK reports.
        /// </summary>
        public FriendListDelegate OnLineFriendList;
        /// <summary>
        /// Must have a subscriber before GetLineFriendsAll is called, or no request is made. It
        /// receives every page, merged into one list.
        /// </summary>
        public FriendAllListDelegate OnLineFriendAllList;
        /// <summary>
        /// Must have a subscriber before GetGameFriendsAll is called.
        /// GetLineFriendsWithOutGameFriends subscribes to it for a single call.
        /// </summary>
        public FriendAllListDelegate OnGameFriendAllList;
        /// <summary>
        /// Receives the LINE friends whose UserID is not among the game friends. It must be set
        /// before GetLineFriendsWithOutGameFriends is called.
        /// </summary>
        public FriendAllListDelegate OnLineFriendsWithOutGameFriends;
        public FriendListDelegate OnGameFriendList;
        public FriendListDelegate OnGetProfiles;
        /// <summary>
        /// Raised after isLogined has been cleared, so by the time handlers run, every gated call
        /// is already refused until the next successful login.
        /// </summary>
        public Action OnRetryLogin;
        /// <summary>
        /// Receives the success flag and the error from the sendMessage callback. It is never
        /// raised when SendLineMessage returns early.
        /// </summary>
        public Action<bool, Error> OnSendLineMessage;

        /// <summary>
        /// Set only when core.init returns SUCCESS. While it is true, Init returns straight away
        /// without touching callbacks or caches.
        /// </summary>
        bool m_initialized = false;
        /// <summary>
        /// Kept separate from m_initialized so that a failed init followed by a retry does not add
        /// the OnLogin handler or the server handlers a second time.
        /// </summary>
        bool m_handlersRegistered = false;
        /// <summary>
        /// Guards almost every public call. It becomes true only on a SUCCESS login result that has
        /// auth info, and it is cleared by Logout, OnRetryLogin and the failing login branches.
        /// </summary>
        private bool isLogined = false;
        /// <summary>
        /// User id taken from the profile in the login result. GetUserProfile compares it with the
        /// id returned later.
        /// </summary>
        private string mid = null;

        #endregion

        #region Friend Variables

        /// <summary>
        /// Raised by onReceiveLineFriendList when the last request was for LineFriend.
        /// </summary>
        public DSLineFriendListDelegate OnDSLineFriendList;
        /// <summary>
        /// Raised by onReceiveLineFriendList for any other type, with myRank added.
        /// </summary>
        public DSLineFriendListByRankingDelegate OnDSLineFriendListByRanking;

        /// <summary>
        /// Next page index to send for each friend type. It starts at 1 and goes up by one after
        /// every SendLineFriendList call for that type.
        /// </summary>
        Dictionary<E_DSLineFriendType, int> friendCountDic;
        /// <summary>
        /// Accumulated server results for each type. Pages are appended, never replaced, until
        /// ResetFriendList rebuilds the dictionary.
        /// </summary>
        Dictionary<E_DSLineFriendType, List<DLineFriendInfo>> friendListDic;

        /// <summary>
        /// Keeps the last value the server sent, so a response without that key leaves the previous
        /// count in place.
        /// </summary>
        int totalFriendCount;
        /// <summary>
        /// Like totalFriendCount, it keeps its previous value when a response omits it.
        /// </summary>
        int myRank;
        /// <summary>
        /// The response handler files each page under this type. With two requests for different
        /// types in flight, both responses go to whichever type was sent last.
        /// </summary>
        E_DSLineFriendType lastSendType;

        #endregion

        #region Invite Variables

        public Action OnLineFriendInvite;
        public Action<int> OnLineFriendInviteList;
        /// <summary>
        /// Keyed by friend account key. A successful invite adds one entry, and a lock-list
        /// response replaces the whole dictionary.
        /// </summary>
        Dictionary<string, DUserLineInviteLock> lineInviteList = new Dictionary<string, DUserLineInviteLock>();
        /// <summary>
        /// Set from the daily-calc response and lowered by one after each successful invite.
        /// </summary>
        public byte DailyLineInviteRemain { get; set; }

        #endregion

        #region TimeLine Variables

        public Action OnDSLineTimeLineSend;

        #endregion

        #region AddFriend Variables

        /// <summary>
        /// The invite response carries only an unlock time, so this key, recorded when the invite
        /// is sent, becomes the dictionary key for the new lock entry.
        /// </summary>
        private string lastInviteAccountKey;

        #endregion

        #endregion

        #region SDK Event

        /// <summary>
        /// Clears both flags and removes the five server handlers that Init added, so a later Init
        /// registers them again instead of finding them already marked as registered.
        /// </summary>
        void OnDestroy()
        {
            m_initialized = false;
            m_handlersRegistered = false;

            Protocol.LINE_FRIEND_LIST.RemoveEvent(onReceiveLineFriendList);
            Protocol.RESULT_USER_DAILY_CALC.RemoveEvent(onReceiveResultUserDailyCalc);
            Protocol.LINE_FRIEND_INVITE.RemoveEvent(onReceiveLineFriendInvite);
            Protocol.LINE_FRIEND_INVITE_LOCK_LIST.RemoveEvent(onReceiveLineFriendInviteLockList);
            Protocol.LINE_TIME_LINE_SEND.RemoveEvent(onReceiveLineTimeLineSend);
        }

        /// <summary>
        /// Forwards Unity pause and resume to the SDK, but only after a successful login whose
        /// LoginManager type is Line.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (!isLogined)
            {
                return;
            }

            if (NonCreateSingleton<LoginManager>.Instance.LoginType != LoginManager.E_LoginType.Line)
            {
                return;
            }
           

            // Fetches the instance that Init created rather than creating a new one. When it is
            // null, neither pause nor resume is sent.
            LGCoreLiteAPI api = LGCoreLiteAPIFactory.getInstance();
            if (api != null)
            {
                if (pause)
                {
                    Constants.Log("applicationWillResignActive or onPause");
                    api.pause(true);
                }
                else
                {
                    Constants.Log("applicationDidBecomeActive or onResume");
                    api.resume();
                }
            }
        }

        #endregion

        #region SDK API

        /// <summary>
        /// Returns true right away if already initialized. Otherwise it registers the handlers
        /// once, resets the friend caches, creates the SDK instance, installs the static callbacks
        /// and calls core.init. It returns true only when init reports SUCCESS.
        /// </summary>
        public bool Init()
        {
            if (m_initialized)
            {
                return true;
            }

            if (!m_handlersRegistered)
            {
                m_handlersRegistered = true;

                // Added once. The handler is added before init, and m_handlersRegistered keeps a
                // retry after a failed init from adding it again.
                OnLogin += (arg) =>
                {
                    NonCreateSingleton<ADBrixManager>.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.LINEConnectSuccess);
                };
                // These server handlers are removed in OnDestroy, which also clears
                // m_handlersRegistered.
                Protocol.LINE_FRIEND_LIST.AddEvent(onReceiveLineFriendList);
                // 하루 라인 초대 횟수 갱신 추가
                Protocol.RESULT_USER_DAILY_CALC.AddEvent(onReceiveResultUserDailyCalc);
                Protocol.LINE_FRIEND_INVITE.AddEvent(onReceiveLineFriendInvite);
                Protocol.LINE_FRIEND_INVITE_LOCK_LIST.AddEvent(onReceiveLineFriendInviteLockList);
                Protocol.LINE_TIME_LINE_SEND.AddEvent(onReceiveLineTimeLineSend);
            }

            // Runs on every Init that gets past the early return, including retries after a
            // failure, so page counters go back to 1 and the cached lists are emptied.
            ResetFriendList();

            Constants.Log("LGCoreLite v1.2.2-v1.2-v0.3.3-v0.4.1");

            // The using block disposes this wrapper when Init ends. The callbacks set below are
            // static members of LGCoreLiteAPI, so they are not tied to this wrapper.
            using (var core = LGCoreLiteAPIFactory.createInstance())
            {
                if (core != null)
                {
                    // The SDK can ask for a fresh login at any time. The handler clears isLogined
                    // and hands off to OnRetryLogin.
                    LGCoreLiteAPI.OnRetryLogin = delegate ()
                    {
                        // UniRx's MainThreadDispatcher.Post queues the action for the Unity main
                        // thread, so that delegate handlers and UI calls made from them never run
                        // on the thread the SDK used for its callback.
                        MainThreadDispatcher.Post(() =>
                        {
                            isLogined = false;
                            Constants.Log("OnRetryLogin");
                            CustomUtils.Execute(OnRetryLogin);
                        });
                    };

                    // Maps SDK states to E_CheatingState: NONE, DEBUG_MODE_GAME_CLIENT,
                    // MOD_HACK_GAME_CLIENT and ROOT_OTHER give Cheat, ROOT_NORMAL gives Clear, and
                    // ROOT_SUPER gives Root. Any other state raises nothing.
                    LGCoreLiteAPI.OnLitmusState = delegate (LGCoreLite.LGCLitmusState litmusState)
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Constants.Log("OnLitmusState: ", litmusState);
                            switch (litmusState)
                            {
                                case LGCLitmusState.NONE:
                                case LGCLitmusState.DEBUG_MODE_GAME_CLIENT:
                                case LGCLitmusState.MOD_HACK_GAME_CLIENT:
                                case LGCLitmusState.ROOT_OTHER:
                                    Constants.Log("Terminate the game!");
                                    CustomUtils.Execute(OnCheatingDetect, E_CheatingState.Cheat);
                                    break;
                                case LGCLitmusState.ROOT_NORMAL:
                                    Constants.Log("Restart the game if it has been stopped by previous LGCoreLiteAPI.OnLitmusState.");
                                    CustomUtils.Execute(OnCheatingDetect, E_CheatingState.Clear);
                                    break;
                                case LGCLitmusState.ROOT_SUPER:
                                    Constants.Log("Stop the game!");
                                    CustomUtils.Execute(OnCheatingDetect, E_CheatingState.Root);
                                    break;
                            }
                        });
                    };

                    // SUCCESS with auth info logs in and stores mid. SUCCESS without auth info,
                    // FAILURE with an error, and any other state raise OnLogin(null) and leave
                    // isLogined false. A FAILURE with a null error does nothing, so isLogined and
                    // OnLogin are left untouched.
                    LGCoreLiteAPI.OnLoginResult = delegate (LGCLoginState loginState, UserAuth authInfo, Error error)
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Constants.Log("OnLoginResult: (", loginState, ") ", authInfo);
                            if (loginState == LGCLoginState.SUCCESS)
                            {
                                if (authInfo != null)
                                {
                                    // 로그인 성공
                                    isLogined = true;

                                    // isLogined is already true at this point, so an OnLogin
                                    // handler can call gated methods such as GetUserProfile at
                                    // once.
                                    CustomUtils.Execute(OnLogin, new LineUserAuth(authInfo));

                                    // The token itself is never written to the log.
                                    Constants.Log("access token: ", "(hidden)");

                                    if (authInfo.getUserProfile() != null)
                                    {
                                        // When the auth info has no profile, mid keeps whatever
                                        // value it had before.
                                        mid = authInfo.getUserProfile().getUserId();

                                        Constants.Log("profile: {\n",
                                            "\t", authInfo.getUserProfile().getUserId(), ",\n",
                                            "\t", authInfo.getUserProfile().getDisplayName(), ",\n",
                                            "\t", authInfo.getUserProfile().getPictureUrl(), ",\n",
                                            "\t", authInfo.getUserProfile().getStatusMessage(), "\n",
                                        "}");
                                    }
                                }
                                else
                                {
                                    // 해킹 감지 또는 기존 등록한 로그인 정보가 없을 때
                                    CustomUtils.Execute(OnLogin, null);

                                    isLogined = false;
                                }
                            }
                            else if (loginState == LGCLoginState.FAILURE)
                            {
                                // 로그인 실패

                                // 해킹 감지이거나 서버 점검 등의 문제로 API 사용이 제한된 상태
                                // OnRetryLogin 이벤트가 발생할 수 있으니 사용 제한 해제 후 로그인 요청 필요
                                if (error != null)
                                {
                                    // 로그인 실패 로직
                                    CustomUtils.Execute(OnLogin, null);

                                    isLogined = false;
                                    // Only code 445 shows a localized message box to the player.
                                    // Every code, 445 included, is logged afterwards.
                                    switch (error.getCode())
                                    {
                                        case 445:
                                            MessageBoxUIManager.ShowOK(LocalUtil.ToText(Data.Enum.E_LocalizeKey.A1135));
                                            break;

                                        default:
                                            break;
                                    }
                                    Constants.Log("Error(", error.getCode(), "): ", error.getMessage());
                                }
                            }
                            else
                            {
                                // Any state other than SUCCESS or FAILURE is treated as a failed
                                // login.
                                CustomUtils.Execute(OnLogin, null);

                                isLogined = false;
                            }
                        });
                    };

                    // A successful result with a payload goes to OnGetNotice first, and the
                    // payload is then only logged in detail. A successful result with a null
                    // payload raises nothing.
                    LGCoreLiteAPI.OnNoticeResult = delegate (bool isSuccess, LGCoreLite.LGCLanState lanState, NotificationPayload noticePayload, Error error)
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Constants.Log("OnNoticeResult: ", isSuccess);
                            if (!isSuccess)
                            {
                                // getNotice 요청 실패
                                // 로그 출력(에러코드 확인)
                                Constants.Log("Error[", error.getCode(), "): ", error.getMessage());
                            }
                            else
                            {
                                // getNotice 요청 성공
                                // 인자로 전달받은 LGCNotificationPayload 객체 사용 가능
                                if (noticePayload != null)
                                {
                                    // 콜백 callback 호출
                                    CustomUtils.Execute(OnGetNotice, noticePayload);

                                    // Everything from here to the end of the block is diagnostic
                                    // logging and has no effect on state.
                                    Constants.Log("--------- Notice Payload -----------");
                                    Constants.Log("new count: ", noticePayload.getAddedNoticesCount());
                                    if (noticePayload.getAppInfo() != null)
                                    {
                                        Constants.Log("version: ", noticePayload.getAppInfo().getVersion());
                                        Constants.Log("market app link: ", noticePayload.getAppInfo().getMarketAppLink());
                                        Constants.Log("market browser link: ", noticePayload.getAppInfo().getMarketBrowserLink());
                                        Constants.Log("extras: ", noticePayload.getAppInfo().getExtras());
                                    }
                                    Constants.Log("\n");
                                    if (noticePayload.getNotificationList() != null)
                                    {
                                        Constants.Log("notifications(", noticePayload.getNotificationList().Count, "): [\n");
                                        foreach (Notification notice in noticePayload.getNotificationList())
                                        {
                                            Constants.Log("\t{\n");
                                            Constants.Log("\t\tnotice ID: ", notice.getNoticeId());
                                            Constants.Log("\t\trevision: ", notice.getRevision());
                                            Constants.Log("\t\tstatus: ", notice.getStatus());
                                            Constants.Log("\t\ttitle: ", notice.getTitle());
                                            Constants.Log("\t\tcontent: ", notice.getContent());
                                            Constants.Log("\t\tcontent URL: ", notice.getContentUrl());
                                            Constants.Log("\t\topen: ", notice.getOpen());
                                            Constants.Log("\t\tclose: ", notice.getClose());
                                            Constants.Log("\t\ttargets: ", notice.getTargets());
                                            Constants.Log("\t\timmediately: ", notice.getImmediately());
                                            Constants.Log("\t\tstartup only: ", notice.getStartupOnly());
                                            Constants.Log("\t\trepeat: ", notice.getRepeat());
                                            Constants.Log("\t\tinterval: ", notice.getInterval());
                                            Constants.Log("\t\ttype string: ", notice.getTypeString());
                                            Constants.Log("\t\ttype: ", notice.getType());
                                            Constants.Log("\t\tformat: ", notice.getFormat());
                                            Constants.Log("\t\tlink: ", notice.getLink());
                                            Constants.Log("\t\tconfirmed: ", notice.getConfirmed());
                                            Constants.Log("\t\tmarket time: ", notice.getMarkTime());
                                            Constants.Log("\t\textras: ", notice.getExtras());
                                            Constants.Log("\t},\n");
                                        }
                                        Constants.Log("\n]");
                                    }
                                    Constants.Log("------------------------------------");
                                }
                            }
                        });
                    };

                    Constants.Log("Initializing: ", appId, ", ", logLevel, ", ", timeoutInterval);

                    // Any result other than SUCCESS falls through to return false with
                    // m_initialized still false, so the next Init or Login repeats the whole setup
                    // except handler registration.
                    LGCInitState result = core.init(appId, logLevel, timeoutInterval);
                    if (result == LGCInitState.SUCCESS)
                    {
                        Constants.Log("LGCoreLiteAPI Initialization Success");
                        m_initialized = true;
                        return true;
                    }
                    else
                    {
                        Constants.Log("LGCoreLiteAPI Initialization Failed: ", result);
                    }
                }
                else
                {
                    Constants.Log("Initialization Failed: Cannot create LGCoreLiteAPI instance");
                }
            }
            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
             GC.Collect();
            // Reached both when init fails and when no SDK instance could be created.
            return false;
        }

        /// <summary>
        /// Starts a login and returns without waiting for the result. The outcome arrives later
        /// through the OnLoginResult callback that Init installed. The return value of Init is
        /// ignored, so if Init failed, getInstance may give null and no login request is made.
        /// </summary>
        public void Login()
        {
            if (!m_initialized)
            {
                Init();
            }

            // 첫 타임라인 유입 아디브릭스 센서 날리기
            var adBrix = NonCreateSingleton<ADBrixManager>.Instance;
            // Records the connect attempt. The matching success event comes from the OnLogin
            // handler that Init adds.
            adBrix.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.LINEConnect);

            using (var core = LGCoreLiteAPIFactory.getInstance())
            {
                if (core != null)
                {
                    Constants.Log("Line Login");
                    core.login();
                }
            }
            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
            GC.Collect();
        }

        /// <summary>
        /// isLogined is cleared before the SDK call, so gated methods stop at once even if no
        /// instance exists. mid is not cleared.
        /// </summary>
        public void Logout()
        {
            isLogined = false;

            using (var core = LGCoreLiteAPIFactory.getInstance())
            {
                if (core != null)
                {
                    Constants.Log("Line Logout");
                    core.deleteAuthInfo();
                }
            }
            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
            GC.Collect();
        }

        /// <summary>
        /// Builds a Message from templateID and a main-text map with the keys "title" and "owner",
        /// then sends it to the receivers. The result comes back through OnSendLineMessage on the
        /// main thread.
        /// </summary>
        public void SendLineMessage(StringList receivers, string templateID, string title, string owner)
        {
            if (!isLogined)
            {
                return;
            }

            using (var core = LGCoreLiteAPIFactory.getInstance())
            {
                if (core != null)
                {
                    Message message = new Message();
                    message.setTemplateId(templateID);
                    StringStringMap mainText = new StringStringMap();
                    mainText["title"] = title;
                    mainText["owner"] = owner;
                    message.setMainText(mainText);
                    core.sendMessage(receivers, message, delegate (bool isSuccess, Error error)
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Constants.Log("sendMessage callback: ", isSuccess);
                            if (!isSuccess && error != null)
                            {
                                Constants.Log("Error(", error.getCode(), "): ", error.getMessage());
                            }
                            CustomUtils.Execute(OnSendLineMessage, isSuccess, error);
                        });
                    });
                }
            }

            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
            GC.Collect();
        }

        /// <summary>
        /// getNotice returns no value here. Its result arrives through the OnNoticeResult callback
        /// installed in Init, which raises OnGetNotice.
        /// </summary>
        public void GetNotice()
        {
            if (!isLogined)
            {
                return;
            }

            using (var core = LGCoreLiteAPIFactory.getInstance())
            {
                if (core != null)
                {
                    core.getNotice(true);
                }
            }

            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
            GC.Collect();
        }

        /// <summary>
        /// Fetches the current profile and checks it against mid from login. A success with a null
        /// profile raises nothing, and an error is shown to the player in a message box.
        /// </summary>
        public void GetUserProfile()
        {
            if (!isLogined)
            {
                return;
            }

            using (var core = LGCoreLiteAPIFactory.getInstance())
            {
                if (core != null)
                {
                    core.getUserProfile(delegate (bool isSuccess, UserProfile myProfile, Error error)
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Constants.Log("getUserProfile callback: ", isSuccess);
                            Constants.Log("[main-thread] getUserProfile callback: ", isSuccess);

                            if (isSuccess)
                            {
                                if (myProfile != null)
                                {
                                    Constants.Log("profile: {\n",
                                        "\t", myProfile.getUserId(), ",\n",
                                        "\t", myProfile.getDisplayName(), ",\n",
                                        "\t", myProfile.getPictureUrl(), ",\n",
                                        "\t", myProfile.getStatusMessage(), "\n",
                                    "}");

                                    // C# string != compares contents. With mid "A" and a returned
                                    // id "B", the player is sent to the title screen and logged
                                    // out, and OnGetUserProfile is still raised below with the new
                                    // profile.
                                    if (mid != myProfile.getUserId())
                                    {
                                        NetworkManager.Instance.AutoGoToTitle("mid is not equl\nGo to Title");
                                        Logout();
                                    }

                                    CustomUtils.Execute(OnGetUserProfile, new LineUserProfile(myProfile));
                                }
                            }
                            else if (error != null)
                            {
                                MessageBoxUIManager.ShowOK(string.Concat("Error(", error.getCode(), "): ", error.getMessage()));
                            }

                            Constants.Log("[main-thread] getUserProfile callback finished.");
                        });
                    });
                }
            }
            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
            GC.Collect();
        }

        /// <summary>
        /// Requests a single page, passing startIndex and count through unchanged. Only a
        /// successful, non-null page reaches OnLineFriendList. Errors are only logged.
        /// </summary>
        public void GetLineFriends(int startIndex, int count)
        {
            if (!isLogined)
            {
                return;
            }

            using (var core = LGCoreLiteAPIFactory.getInstance())
            {
                if (core != null)
                {
                    // getFriends 에서 getUserFriends로 변경 - LINE 2017.08.30 Update 공지
                    core.getUserFriends(startIndex, count, delegate (bool isSuccess, int offset, int limit, int total, UserProfileList userProfileList, Error error)
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Constants.Log("getUserFriends callback: ", isSuccess);
                            if (isSuccess)
                            {
                                Constants.Log("(", offset, ", ", limit, ", ", total, ")");

                                if (userProfileList != null)
                                {
                                    List<LineUserProfile> lineUserProfiles = new List<LineUserProfile>(userProfileList.Count);
                                    Constants.Log("user profile list: [\n");
                                    foreach (UserProfile profile in userProfileList)
                                    {
                                        Constants.Log("\t{\n",
                                            "\t\t", profile.getUserId(), ",\n",
                                            "\t\t", profile.getDisplayName(), ",\n",
                                            "\t\t", profile.getPictureUrl(), ",\n",
                                            "\t\t", profile.getStatusMessage(), "\n",
                                        "\t},\n");

                                        lineUserProfiles.Add(new LineUserProfile(profile));
                                    }
                                    Constants.Log("]");

                                    // Checked again inside the callback because the subscriber may
                                    // have been removed before the response arrived.
                                    if (OnLineFriendList != null)
                                    {
                                        OnLineFriendList.Invoke(lineUserProfiles, offset, limit, total);
                                    }
                                }
                            }
                            else if (error != null)
                            {
                                Constants.Log("Error(", error.getCode(), "): ", error.getMessage());
                            }
                        });
                    });
                }
            }
            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
            GC.Collect();
        }

        /// <summary>
        /// Does not start unless a subscriber is already present, because the coroutine invokes
        /// OnLineFriendAllList directly when it finishes.
        /// </summary>
        public void GetLineFriendsAll()
        {
            if (!isLogined)
            {
                return;
            }

            if (OnLineFriendAllList == null)
            {
                return;
            }

            StartCoroutine(waitForFriendsAllAsync());
        }

        /// <summary>
        /// Pages through every LINE friend with at most one request in flight. isSend stays true
        /// until the callback clears it. Example with count 500 and 1200 friends: if the SDK
        /// reports offset 1 and limit 500, the next start is 501 and then 1001, and the loop ends
        /// once 1200 profiles are collected.
        /// </summary>
        private IEnumerator waitForFriendsAllAsync()
        {
            List<LineUserProfile> lineUserProfileList = new List<LineUserProfile>();

            bool isSend = false;

            // Paging starts at index 1, not 0.
            int startIndex = 1;
            int count = 500;

            // Starting at 1 makes the loop run at least once. The first successful page replaces
            // it with the real total, so a reported total of 0 ends the loop with an empty list.
            int total = 1;

            while (lineUserProfileList.Count < total)
            {
                if (isSend == false)
                {
                    isSend = true;

                    using (var core = LGCoreLiteAPIFactory.getInstance())
                    {
                        if (core != null)
                        {
                            core.getUserFriends(startIndex, count, delegate (bool isSuccess, int offset, int limit, int tmp_total, UserProfileList userProfileList, Error error)
                            {
                                MainThreadDispatcher.Post(() =>
                                {
                                    Constants.Log("getUserFriends callback: ", isSuccess);
                                    if (isSuccess)
                                    {
                                        Constants.Log("(", offset, ", ", limit, ", ", tmp_total, ")");

                                        if (userProfileList != null)
                                        {
                                            Constants.Log("user profile list: [\n");
                                            foreach (UserProfile profile in userProfileList)
                                            {
                                                Constants.Log("\t{\n",
                                                    "\t\t", profile.getUserId(), ",\n",
                                                    "\t\t", profile.getDisplayName(), ",\n",
                                                    "\t\t", profile.getPictureUrl(), ",\n",
                                                    "\t\t", profile.getStatusMessage(), "\n",
                                                "\t},\n");

                                                lineUserProfileList.Add(new LineUserProfile(profile));
                                            }
                                            Constants.Log("]");
                                        }

                                        total = tmp_total;
                                        // The next request starts just after the page the SDK says
                                        // it returned, whatever size was asked for.
                                        startIndex = offset + limit;
                                        isSend = false;
                                    }
                                    else
                                    {
                                        if (error != null)
                                        {
                                            Constants.Log("Error(", error.getCode(), "): ", error.getMessage());
                                        }

                                        // On failure the total drops to 0, so the loop exits on
                                        // its next check and delivers whatever profiles were
                                        // collected so far.
                                        total = 0;
                                    }
                                });
                            });
                        }
                    }
                }

                // Waits one frame between checks. The callbacks are posted to the main thread, so
                // they run between coroutine steps, and the captured locals need no locking.
                yield return null;
            }

            OnLineFriendAllList.Invoke(lineUserProfileList);
        }

        /// <summary>
        /// Fetches all LINE friends and all game friends at the same time, then hands on the LINE
        /// friends who are not game friends. A loading indicator stays up until waitAllList
        /// delivers the result.
        /// </summary>
        public void GetLineFriendsWithOutGameFriends()
        {
            if (!isLogined)
            {
                return;
            }

            if (OnLineFriendsWithOutGameFriends == null)
            {
                return;
            }

            GlobalLoadingPig.Show(true);

            List<LineUserProfile> lineFriend = new List<LineUserProfile>();
            List<LineUserProfile> gameFriend = new List<LineUserProfile>();

            // The done flags are kept in a List rather than in two bools because waitAllList
            // receives them as a parameter. Bools would be copied, while the List is shared by the
            // lambdas and the coroutine.
            List<bool> boolList = new List<bool>(2);
            boolList.Add(false);
            boolList.Add(false);

            // Declared as null first so that each lambda can refer to itself when it unsubscribes.
            FriendAllListDelegate lineFriendDel = null;
            FriendAllListDelegate gameFriendDel = null;

            // Removes itself on the first call, so later uses of OnLineFriendAllList do not feed
            // this merge.
            lineFriendDel = (userProfileList) =>
            {
                OnLineFriendAllList -= lineFriendDel;
                lineFriend.AddRange(userProfileList);
                boolList[0] = true;
            };
            gameFriendDel = (userProfileList) =>
            {
                OnGameFriendAllList -= gameFriendDel;
                gameFriend.AddRange(userProfileList);
                boolList[1] = true;
            };

            // Subscribed before the calls below, because GetLineFriendsAll and GetGameFriendsAll
            // return without doing anything while their delegate is null.
            OnLineFriendAllList += lineFriendDel;
            OnGameFriendAllList += gameFriendDel;

            // Each starts its own coroutine, so the two paging loops run side by side.
            GetLineFriendsAll();
            GetGameFriendsAll();

            StartCoroutine(waitAllList(lineFriend, gameFriend, boolList));
        }

        /// <summary>
        /// Polls once per frame until both flags are set, then drops from lineFriend every profile
        /// whose UserID appears in gameFriend. Example: LINE friends {A, B, C} and game friends {B}
        /// give {A, C}.
        /// </summary>
        IEnumerator waitAllList(List<LineUserProfile> lineFriend, List<LineUserProfile> gameFriend, List<bool> boolList)
        {
            while (boolList[0] == false || boolList[1] == false)
            {
                yield return null;
            }

            lineFriend.RemoveAll(
                (a) =>
                {
                    return gameFriend.Exists((b) => { return a.UserID == b.UserID; });
                });

            // The indicator is hidden only after the result has been handed on.
            OnLineFriendsWithOutGameFriends.Invoke(lineFriend);
            GlobalLoadingPig.Show(false);
        }

        /// <summary>
        /// Works like GetLineFriends but uses getGameFriends. It sends nothing unless
        /// OnGameFriendList already has a subscriber.
        /// </summary>
        public void GetGameFriends(int startIndex, int count)
        {
            if (!isLogined)
            {
                return;
            }

            if (OnGameFriendList == null)
            {
                return;
            }

            using (var core = LGCoreLiteAPIFactory.getInstance())
            {
                if (core != null)
                {
                    core.getGameFriends(startIndex, count, delegate (bool isSuccess, int offset, int limit, int total, UserProfileList userProfileList, Error error)
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Constants.Log("getGameFriends callback: ", isSuccess);
                            if (isSuccess)
                            {
                                Constants.Log("(", offset, ", ", limit, ", ", total, ")");

                                if (userProfileList != null)
                                {
                                    List<LineUserProfile> lineUserProfiles = new List<LineUserProfile>(userProfileList.Count);
                                    Constants.Log("user profile list: [\n");
                                    foreach (UserProfile profile in userProfileList)
                                    {
                                        Constants.Log("\t{\n",
                                            "\t\t", profile.getUserId(), ",\n",
                                            "\t\t", profile.getDisplayName(), ",\n",
                                            "\t\t", profile.getPictureUrl(), ",\n",
                                            "\t\t", profile.getStatusMessage(), "\n",
                                        "\t},\n");

                                        lineUserProfiles.Add(new LineUserProfile(profile));
                                    }
                                    Constants.Log("]");

                                    // Checked again because the subscriber may be gone by the time
                                    // the response arrives.
                                    if (OnGameFriendList != null)
                                    {
                                        OnGameFriendList.Invoke(lineUserProfiles, offset, limit, total);
                                    }
                                }
                            }
                            else if (error != null)
                            {
                                Constants.Log("Error(", error.getCode(), "): ", error.getMessage());
                            }
                        });
                    });
                }
            }
            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
            GC.Collect();
        }

        /// <summary>
        /// Like GetLineFriendsAll, it needs an OnGameFriendAllList subscriber before it starts.
        /// </summary>
        public void GetGameFriendsAll()
        {
            if (!isLogined)
            {
                return;
            }

            if (OnGameFriendAllList == null)
            {
                return;
            }

            StartCoroutine(waitForGameFriendsAllAsync());
        }

        /// <summary>
        /// Uses the same paging loop as waitForFriendsAllAsync, calling getGameFriends. A failure
        /// sets the total to 0 and delivers the profiles collected so far.
        /// </summary>
        private IEnumerator waitForGameFriendsAllAsync()
        {
            List<LineUserProfile> lineUserProfileList = new List<LineUserProfile>();

            bool isSend = false;

            int startIndex = 1;
            int count = 500;

            int total = 1;

            while (lineUserProfileList.Count < total)
            {
                if (isSend == false)
                {
                    isSend = true;
                    using (var core = LGCoreLiteAPIFactory.getInstance())
                    {
                        if (core != null)
                        {
                            core.getGameFriends(startIndex, count, delegate (bool isSuccess, int offset, int limit, int tmp_total, UserProfileList userProfileList, Error error)
                            {
                                MainThreadDispatcher.Post(() =>
                                {
                                    Constants.Log("getGameFriends callback: ", isSuccess);
                                    if (isSuccess)
                                    {
                                        Constants.Log("(", offset, ", ", limit, ", ", tmp_total, ")");

                                        if (userProfileList != null)
                                        {
                                            Constants.Log("user profile list: [\n");
                                            foreach (UserProfile profile in userProfileList)
                                            {
                                                Constants.Log("\t{\n",
                                                    "\t\t", profile.getUserId(), ",\n",
                                                    "\t\t", profile.getDisplayName(), ",\n",
                                                    "\t\t", profile.getPictureUrl(), ",\n",
                                                    "\t\t", profile.getStatusMessage(), "\n",
                                                "\t},\n");

                                                lineUserProfileList.Add(new LineUserProfile(profile));
                                            }
                                            Constants.Log("]");
                                        }

                                        // Replaces the initial 1 with the total the SDK reports,
                                        // which decides when the loop stops.
                                        total = tmp_total;
                                        startIndex = offset + limit;
                                        isSend = false;
                                    }
                                    else
                                    {
                                        if (error != null)
                                        {
                                            Constants.Log("Error(", error.getCode(), "): ", error.getMessage());
                                        }

                                        total = 0;
                                    }
                                });
                            });
                        }
                    }
                }

                yield return null;
            }

            OnGameFriendAllList.Invoke(lineUserProfileList);
        }

        /// <summary>
        /// Requests profiles for the given user ids. Results go to OnGetProfiles with the offset,
        /// limit and total from the SDK, and errors are only logged.
        /// </summary>
        public void GetProfiles(StringList users)
        {
            if (!isLogined)
            {
                return;
            }

            using (var core = LGCoreLiteAPIFactory.getInstance())
            {
                if (core != null)
                {
                    core.getProfiles(users, delegate (bool isSuccess, int offset, int limit, int total, UserProfileList userProfileList, Error error)
                    {
                        MainThreadDispatcher.Post(() =>
                        {
                            Constants.Log("getProfiles callback: ", isSuccess);
                            if (isSuccess)
                            {
                                Constants.Log("(", offset, ", ", limit, ", ", total, ")");

                                if (userProfileList != null)
                                {
                                    List<LineUserProfile> lineUserProfiles = new List<LineUserProfile>(userProfileList.Count);
                                    Constants.Log("user profile list: [\n");
                                    foreach (UserProfile profile in userProfileList)
                                    {
                                        Constants.Log("\t{\n",
                                            "\t\t", profile.getUserId(), ",\n",
                                            "\t\t", profile.getDisplayName(), ",\n",
                                            "\t\t", profile.getPictureUrl(), ",\n",
                                            "\t\t", profile.getStatusMessage(), "\n",
                                        "\t},\n");

                                        lineUserProfiles.Add(new LineUserProfile(profile));
                                    }
                                    Constants.Log("]");

                                    if (OnGetProfiles != null)
                                    {
                                        OnGetProfiles.Invoke(lineUserProfiles, offset, limit, total);
                                    }
                                }
                            }
                            else if (error != null)
                            {
                                Constants.Log("Error(", error.getCode(), "): ", error.getMessage());
                            }
                        });
                    });
                }
            }
            // 해당 라인 SDK 이슈는 미처 처리해주지 않는다.
            // Not release garbage collection api~!!
            GC.Collect();
        }

        #endregion

        #region API Manager

        /// <summary>
        /// Rebuilds both caches with one entry per E_DSLineFriendType value: a page counter of 1
        /// and an empty list. Without it, SendLineFriendList carries on from the next page, and
        /// onReceiveLineFriendList keeps appending to the lists it already has.
        /// </summary>
        public void ResetFriendList()
        {
            Array a = Enum.GetValues(typeof(E_DSLineFriendType));
            friendCountDic = new Dictionary<E_DSLineFriendType, int>(a.Length);
            friendListDic = new Dictionary<E_DSLineFriendType, List<DLineFriendInfo>>(a.Length);
            foreach (E_DSLineFriendType item in a)
            {
                friendCountDic.Add(item, 1); // startIndex는 1부터 시작한다
                friendListDic.Add(item, new List<DLineFriendInfo>());
            }
        }

        /// <summary>
        /// Empties the dictionary in place, so references returned earlier by
        /// GetLineFriendInviteLockList see it emptied.
        /// </summary>
        public void ResetLineInviteList()
        {
            lineInviteList.Clear();
        }

        /// <summary>
        /// Records the type so the response can be filed under it, then sends the encrypted access
        /// token, the page index and a ranking flag that is 1 only for LineRanking.
        /// </summary>
        public void SendLineFriendList(E_DSLineFriendType friendType)
        {
            if (!isLogined)
            {
                return;
            }

            lastSendType = friendType;

            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutByteArray("1", NetworkManager.Instance.GetEncrypterWithKeyIv(LoginManager.Instance.AccessToken));
            // Post-increment sends the current value and stores the next. The first call for a
            // type sends 1 and leaves 2, and the second call sends 2.
            sfsObject.PutInt("2", friendCountDic[friendType]++);
            sfsObject.PutByte("3", (byte)(friendType == E_DSLineFriendType.LineRanking ? 1 : 0));
            Protocol.LINE_FRIEND_LIST.Send(sfsObject);
        }

        /// <summary>
        /// Records the account key before sending, because the response handler uses it as the key
        /// of the new lock entry. action is passed to Send along with the payload, and the handler
        /// registered in Init also runs for the response.
        /// </summary>
        public void SendLineFriendInvite(string friend_account_key, Protocol.OnSFSEvent action)
        {
            if (!isLogined)
            {
                return;
            }
            lastInviteAccountKey = friend_account_key;

            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutByteArray("1", NetworkManager.Instance.GetEncrypterWithKeyIv(LoginManager.Instance.AccessToken));
            sfsObject.PutUtfString("2", friend_account_key);
            Protocol.LINE_FRIEND_INVITE.Send(sfsObject, action);
        }

        /// <summary>
        /// Sends no payload. The response replaces lineInviteList and reports the remaining count
        /// through OnLineFriendInviteList.
        /// </summary>
        public void SendLineFriendInviteList()
        {
            if (!isLogined)
            {
                return;
            }
            Protocol.LINE_FRIEND_INVITE_LOCK_LIST.Send();
        }

        /// <summary>
        /// The enum value is sent as a byte next to the encrypted access token and the message
        /// text.
        /// </summary>
        public void SendLineTimelineShare(E_LineTimeLineType timelineType, string message)
        {
            if (!isLogined)
            {
                return;
            }

            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutByteArray("1", NetworkManager.Instance.GetEncrypterWithKeyIv(LoginManager.Instance.AccessToken));
            sfsObject.PutByte("2", (byte)timelineType);
            sfsObject.PutUtfString("3", message);
            Protocol.LINE_TIME_LINE_SEND.Send(sfsObject);
        }

        #endregion

        #region Get API

        /// <summary>
        /// Searches only the LineFriend list and sets the new unlock time on the first friend whose
        /// uid matches. The ranking list is never changed, and a missing uid is silently ignored.
        /// </summary>
        public void UpdateFriendDT(int uid, long dt)
        {
            if (!isLogined)
            {
                return;
            }

            if (friendListDic == null)
            {
                return;
            }

            E_DSLineFriendType t = E_DSLineFriendType.LineFriend;
            if (!friendListDic.ContainsKey(t))
            {
                return;
            }

            DLineFriendInfo friend = friendListDic[t].Find((a) => { return a.uid == uid; });
            if (friend == null)
            {
                return;
            }

            friend.fp_unlock_datetime = dt;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. A lock-list response swaps in a new dictionary,
        /// so a reference obtained earlier will not see that replacement.
        /// </summary>
        public Dictionary<string, DUserLineInviteLock> GetLineFriendInviteLockList()
        {
            return lineInviteList;
        }

        #endregion

        #region Receive

        /// <summary>
        /// Appends the page to the list for lastSendType and passes the whole accumulated list, not
        /// just the new page, to the delegate. On failure the server's message is shown to the
        /// player.
        /// </summary>
        private void onReceiveLineFriendList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                if (sfsObject.ContainsKey("1"))
                {
                    totalFriendCount = sfsObject.GetInt("1");
                }

                if (sfsObject.ContainsKey("2"))
                {
                    var arr = sfsObject.GetSFSArray("2");
                    for (int i = 0; i < arr.Count; i++)
                    {
                        friendListDic[lastSendType].Add(new DLineFriendInfo(arr.GetSFSObject(i)));
                    }
                }

                bool hasNextPage = false;
                if (sfsObject.ContainsKey("3"))
                {
                    // A next page exists only when the byte is exactly 1. If the key is absent,
                    // hasNextPage is false.
                    hasNextPage = sfsObject.GetByte("3") == 1;
                }

                if (sfsObject.ContainsKey("4"))
                {
                    myRank = sfsObject.GetInt("4");
                }

                // LineFriend goes to OnDSLineFriendList, and every other type goes to the ranking
                // delegate together with myRank.
                if (lastSendType == E_DSLineFriendType.LineFriend)
                {
                    if (OnDSLineFriendList != null)
                    {
                        OnDSLineFriendList.Invoke(friendListDic[lastSendType], hasNextPage, totalFriendCount);
                    }
                }
                else
                {
                    if (OnDSLineFriendListByRanking != null)
                    {
                        OnDSLineFriendListByRanking.Invoke(friendListDic[lastSendType], hasNextPage, totalFriendCount, myRank);
                    }
                }
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void onReceiveResultUserDailyCalc(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Overwrites the local count with the server's value, which undoes any local
                // decrements made since the last update.
                byte lineInviteCount = sfsObject.GetByte("1");
                DailyLineInviteRemain = lineInviteCount;
            }
        }

        /// <summary>
        /// Adds a lock entry for lastInviteAccountKey with the returned unlock time, raises
        /// OnLineFriendInvite and lowers the daily count. Dictionary.Add throws if that key is
        /// already in the list.
        /// </summary>
        private void onReceiveLineFriendInvite(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                long fp_unlock_datetime = sfsObject.GetLong("1");
                lineInviteList.Add(lastInviteAccountKey, new DUserLineInviteLock(lastInviteAccountKey, fp_unlock_datetime));
                CustomUtils.Execute(OnLineFriendInvite);

                --DailyLineInviteRemain;
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void onReceiveLineFriendInviteLockList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Passed on to OnLineFriendInviteList only. DailyLineInviteRemain is not updated
                // from it.
                int remainToday = sfsObject.GetInt("1");

                // When the key is absent, the current lineInviteList is kept unchanged.
                if (sfsObject.ContainsKey("2"))
                {
                    // Filled in a separate dictionary and swapped in afterwards. If Add throws on
                    // a duplicate account_key, the field still holds the previous dictionary.
                    Dictionary<string, DUserLineInviteLock> tLineInviteList = new Dictionary<string, DUserLineInviteLock>();

                    var arr = sfsObject.GetSFSArray("2");
                    for (int i = 0; i < arr.Count; i++)
                    {
                        var t = new DUserLineInviteLock(arr.GetSFSObject(i));
                        tLineInviteList.Add(t.account_key, t);
                    }
                    lineInviteList = tLineInviteList;
                }

                CustomUtils.Execute(OnLineFriendInviteList, remainToday);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        /// <summary>
        /// On success it raises OnDSLineTimeLineSend and then shows a localized notice. On failure
        /// it shows the server's message.
        /// </summary>
        private void onReceiveLineTimeLineSend(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                CustomUtils.Execute(OnDSLineTimeLineSend);
                UI.Notice.NoticeUIManager.ShowNotice(Data.Enum.E_LocalizeKey.A915, true);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        #endregion

        #region EnumValue

        /// <summary>
        /// Used as keys of the friend caches, and it also decides the ranking flag in
        /// SendLineFriendList and which delegate onReceiveLineFriendList raises.
        /// </summary>
        public enum E_DSLineFriendType
        {
            LineFriend,
            LineRanking
        }

        #endregion

        #region Delegate

        /// <summary>
        /// The last three arguments receive the offset, limit and total that the SDK callback
        /// reported.
        /// </summary>
        public delegate void FriendListDelegate(List<LineUserProfile> userProfileList, int startIndex, int count, int totalCount);

        public delegate void FriendAllListDelegate(List<LineUserProfile> userProfileList);

        /// <summary>
        /// friendInfoList is the whole accumulated list for the type, not just the latest page.
        /// </summary>
        public delegate void DSLineFriendListDelegate(List<DLineFriendInfo> friendInfoList, bool hasNextPage, int totalFriendCount);

        /// <summary>
        /// myRank is the last rank the server sent, and it is kept from earlier responses when a
        /// page omits it.
        /// </summary>
        public delegate void DSLineFriendListByRankingDelegate(List<DLineFriendInfo> friendInfoList, bool hasNextPage, int totalFriendCount, int myRank);

        #endregion
    }
}
