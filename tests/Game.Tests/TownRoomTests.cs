using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using GameServer;
using Multi.Object;
using Script.GameSystem.Manager;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>Entering the town and seeing the other players there, and acting on one.</summary>
	public class TownRoomTests : GameTest
	{
		protected const string ChatPath = "UI Root/Chat UI";
		protected const string MenuPath = "UI Root/Town UI/CharacterMenuWindow/Widget";

		/// <summary>The second person, with a character of its own, starting in the town's room.</summary>
		internal OtherPlayer otherInTown(string name)
		{
			ServerCharacter character = seedCharacter(name.ToLowerInvariant(), name, 2, 2);
			var other = new OtherPlayer(server, character, name.ToLowerInvariant());
			Assert.Equal(1, other.Request(Handlers.REQUEST_JOIN_TOWN_ROOM).GetByte("0"));
			return other;
		}

		/// <summary>The other player as this game shows it: its data and its character in the town.</summary>
		protected static MultiCharacter shown(ServerCharacter character)
		{
			MultiCharacter shown = MultiTownManager.Instance.GetMultiCharacterData(character.Id);
			return shown != null && shown.FriendData != null ? shown : null;
		}

		[Fact]
		public void TwoPlayersInTheTownSeeEachOtherArriveMoveAndLeave()
		{
			ServerCharacter tess = toTown("towner", "Tess");
			Assert.True(waitUntil(() => MultiTownManager.Instance.IsConnected));

			using (OtherPlayer bob = otherInTown("Bob"))
			{
				// Bob arrives: this town shows his character with his name.
				Assert.True(waitUntil(() => shown(bob.Character) != null));
				Assert.Equal("Bob", shown(bob.Character).FriendData.CharacterName);

				// Bob walks; his character here walks to where he went.
				SFSObject move = SFSObject.NewInstance();
				move.PutInt("1", bob.Character.Id);
				move.PutShortArray("2", new short[] { 1000, 0, 1000, 2000, 0, 2000 });
				move.PutByte("3", 0);
				bob.Send(Handlers.REQUEST_TOWN_ROOM_MOVE_USER, move);
				Transform bobHere = shown(bob.Character).FriendData.transform;
				Assert.True(waitUntil(() => Vector3.Distance(bobHere.position, new Vector3(2f, 0f, 2f)) < 0.1f));

				// Tess walks with the stick; Bob is told where she goes.
				Vector3 start = CharacterManager.Instance.PlayerTransform.position;
				Player.Input.Drag("UI Root/Control UI/ControlWindow/Widget/Joystick", new Vector2(0f, 100f), () => Engine.Step(30));
				Assert.NotEqual(start, CharacterManager.Instance.PlayerTransform.position);
				Assert.True(waitUntil(() => bob.Take(Handlers.REQUEST_TOWN_ROOM_MOVE_USER, m => m.GetInt("1") == tess.Id) != null));

				// Bob leaves the town; his character goes from here.
				bob.Request(Handlers.REQUEST_OUT_TOWN_ROOM);
				Assert.True(waitUntil(() => MultiTownManager.Instance.GetMultiCharacterData(bob.Character.Id) == null));
			}
		}
	}
}
