/*
 * Tests for UI scaffolding in a scene named "UITest". One test opens the sample screen from a
 * click event, checks it sits under "UI Root", destroys it and opens it again. The other builds a
 * scrolling, clipped list from a JSON view description and binds WrapRowProbe rows through
 * UIWrapContentTwoHelper. It then checks the first rows shown and the paging button's load of more
 * data.
 */
using System.Collections.Generic;
using Script.UI.Base;
using Script.UI.Sample;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>A row of a wrap content in the tests: it shows one text.</summary>
	public class WrapRowProbe : MonoBehaviour, IWrapContent<string>
	{
		/// <summary>
		/// Holds the last text given to SetData, so the test can read which items the rows show.
		/// </summary>
		public string data;
		public void SetData(string d) { data = d; }
		public void SetActive(bool a) { gameObject.SetActive(a); }
	}

	public class UIScreenTests : EngineTest
	{
		public UIScreenTests()
		{
			// Each test gets a fresh instance, so this scene is registered and loaded before every
			// test.
			Engine.Scenes.Add(new SceneDef("UITest"));
			Engine.LoadNow("UITest");
		}

		[Fact]
		public void TheSampleScreenOpensFromItsEventAndAgainOnceClosed()
		{
			Player.Program.Start("Sample");
			Player.Input.Click("SampleEvent");

			Assert.True(UIManagerSingleton<SampleUIManager>.IsCreated);
			Assert.True(SampleUIManager.Instance.GetWindow<SampleWindow>().IsShow);
			Assert.Equal("UI Root", SampleUIManager.Instance.transform.parent.name);

			UIManagerSingleton<SampleUIManager>.DestroyUI();
			// The IsCreated check only comes after two engine steps have run following DestroyUI.
			Engine.Step(2);
			Assert.False(UIManagerSingleton<SampleUIManager>.IsCreated);
			Player.Input.Click("SampleEvent");
			Assert.True(UIManagerSingleton<SampleUIManager>.IsCreated);
		}

		[Fact]
		public void AWrapContentFillsItsRowsFromAListAndPagesOn()
		{
			string rows = "";
			// Five rows of 400 by 100, placed 100 apart downward; Row3, for example, sits at y
			// -300.
			for (int i = 0; i < 5; i++)
				rows += (i > 0 ? "," : "") + "{ \"name\": \"Row" + i + "\", \"position\": [0," + (-i * 100) + ",0], \"components\": [ { \"type\": \"UIWidget\", \"fields\": { \"width\": 400, \"height\": 100 } } ] }";
			GameObject list = Object.Instantiate(Views.Read(@"{ ""name"": ""List"",
				""components"": [ { ""type"": ""UIPanel"", ""fields"": { ""clipping"": ""SoftClip"", ""baseClipRegion"": [0,-100,400,300] } }, { ""type"": ""UIScrollView"", ""fields"": { ""movement"": ""Vertical"" } } ],
				""children"": [
					{ ""name"": ""Content"", ""components"": [ { ""type"": ""UIWrapContentAdvancedTwo"", ""fields"": { ""cellHeight"": 100, ""btnPaging"": ""Paging:Script.UI.Common.UIButtonHelper"" } } ], ""children"": [ " + rows + @" ] },
					{ ""name"": ""Paging"", ""components"": [ ""UIButton"", { ""type"": ""Script.UI.Common.UIButtonHelper"", ""fields"": { ""button"": ""Paging"", ""label"": ""Paging/Label"" } } ],
					  ""children"": [ { ""name"": ""Label"", ""components"": [ ""UILabel"" ] } ] } ] }", "wrap test"));
			var helper = UIWrapContentTwoHelper<WrapRowProbe, string>.NewInstance(list.transform.Find("Content").GetComponent<UIWrapContentAdvancedTwo>());
			var data = new List<string>();
			for (int i = 1; i <= 12; i++) data.Add("a" + i);
			// Paging appends a13 to a20 and resets the data with both flags false, taking the
			// count from 12 to 20.
			helper.onUpdatePaging = () => { for (int i = 13; i <= 20; i++) data.Add("a" + i); helper.SetData(data, false, false); };

			helper.SetData(data, true, true);
			Engine.Step();
			var shown = new List<string>();
			foreach (WrapRowProbe row in list.GetComponentsInChildren<WrapRowProbe>()) shown.Add(row.data);
			// Twelve items but only five rows, so the rows show a1 to a5.
			Assert.Equal(new[] { "a1", "a2", "a3", "a4", "a5" }, shown);
			Assert.True(list.transform.Find("Paging").gameObject.activeSelf);

			// The tap runs onUpdatePaging; after one step the paging button is hidden.
			UICamera.Tap(list.transform.Find("Paging").gameObject);
			Engine.Step();
			Assert.Equal(20, helper.ItemCount);
			Assert.False(list.transform.Find("Paging").gameObject.activeSelf);
		}
	}
}
