/*
 * Holds a Line login result: an access token and a profile. It is built either from a stored token
 * and ID or from the SDK's UserAuth object.
 */
namespace Script.Login.Line
{
	public class LineUserAuth
	{
		public string AccessToken
		{
			get;
			private set;
		}

        public LineUserProfile m_LineUserProfile
		{
			get;
			private set;
		}
		
		public LineUserAuth(string accessToken, string loginID)
		{
			AccessToken = accessToken;
			m_LineUserProfile = new LineUserProfile(loginID, string.Empty, string.Empty);
		}

        public LineUserAuth(LGCoreLite.UserAuth userAuth)
		{
            AccessToken = userAuth.getAccessToken();

            LGCoreLite.UserProfile userProfile = userAuth.getUserProfile();

            // If the SDK gives no profile, m_LineUserProfile stays null, and lineLogin then sets
            // only the token.
            if (userProfile != null)
            {
                m_LineUserProfile = new LineUserProfile(userProfile);
            }
		}
	}
}
