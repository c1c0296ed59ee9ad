/*
 * Read-only record of a Line user's ID, display name, picture URL and status message. It is filled
 * from plain strings or copied from the SDK profile.
 */
using System;

namespace Script.Login.Line
{
	
	public class LineUserProfile
	{
		public String UserID
		{
			get;
			private set;
		}
		
		public String DisplayName
		{
			get;
			private set;
		}
		
		public String ProfileImageURL
		{
			get;
			private set;
		}

		public String StatusMessage
		{
			get;
			private set;
		}

		public LineUserProfile(String loginID, String displayName, String profileImageURL, String statusMessage = "")
		{
			UserID = loginID;
			DisplayName = displayName;
			ProfileImageURL = profileImageURL;
			StatusMessage = statusMessage;
		}

		/// <summary>
		/// This overload leaves UserID and StatusMessage null, while the first overload defaults
		/// StatusMessage to an empty string.
		/// </summary>
		public LineUserProfile(String displayName, String profileImageURL)
		{
			DisplayName = displayName;
			ProfileImageURL = profileImageURL;
		}
		
		public LineUserProfile(LGCoreLite.UserProfile myProfile)
		{
            UserID = myProfile.getUserId();
            DisplayName = myProfile.getDisplayName();
            ProfileImageURL = myProfile.getPictureUrl();
            StatusMessage = myProfile.getStatusMessage();
		}
	}
}
