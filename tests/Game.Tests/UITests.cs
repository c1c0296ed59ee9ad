using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>A component for views written by the tests: references, values and whether it woke.</summary>
	public class ViewProbe : MonoBehaviour
	{
		public UILabel label;
		public GameObject target;
		public int number;
		public Vector3 offset;
		[SerializeField] List<Component> parts = new List<Component>();
		public bool awoken;

		public List<Component> Parts { get { return parts; } }

		void Awake() { awoken = true; }
	}

	public class ViewTests : EngineTest
	{
		readonly string resources = Path.Combine(Path.GetTempPath(), "game-views-" + Guid.NewGuid().ToString("N"));
		readonly string savedResources = Settings.ResourcesFolder;

		public ViewTests()
		{
			Settings.ResourcesFolder = resources;
			Views.Clear();
			Write("Parts/Tag", @"{ ""name"": ""Tag"", ""components"": [ { ""type"": ""Game.Tests.ViewProbe"", ""fields"": { ""label"": ""Text"" } } ],
				""children"": [ { ""name"": ""Text"", ""components"": [ { ""type"": ""UILabel"", ""fields"": { ""text"": ""tag"" } } ] } ] }");
			Write("Test/Probe", @"{
				""name"": ""Probe"",
				""components"": [ { ""type"": ""Game.Tests.ViewProbe"", ""fields"": {
					""label"": ""Box/Label"", ""target"": ""Box"", ""number"": 7, ""offset"": [1, 2, 3],
					""parts"": [ ""Box/Label:UILabel"", ""Box:Transform"", { ""ref"": ""Tag"", ""type"": ""Game.Tests.ViewProbe"" } ] } } ],
				""children"": [
					{ ""name"": ""Box"", ""active"": false, ""children"": [
						{ ""name"": ""Label"", ""components"": [ { ""type"": ""UILabel"", ""fields"": { ""text"": ""Hi"" } } ] } ] },
					{ ""prefab"": ""Parts/Tag"", ""position"": [0, -50, 0] } ] }");
		}

		public override void Dispose()
		{
			Settings.ResourcesFolder = savedResources;
			Views.Clear();
			try { Directory.Delete(resources, true); } catch (IOException) { }
			base.Dispose();
		}

		void Write(string path, string json)
		{
			string file = Path.Combine(resources, path + Views.Extension);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, json);
		}

		[Fact]
		public void AViewLoadsAsATemplateOutsideTheScene()
		{
			GameObject template = Resources.Load<GameObject>("Test/Probe");

			Assert.NotNull(template);
			Assert.Same(template, Resources.Load("Test/Probe"));
			Assert.Null(GameObject.Find("Probe"));
			Assert.False(template.GetComponent<ViewProbe>().awoken);
			Assert.Null(Resources.Load<GameObject>("Test/Missing"));
		}

		[Fact]
		public void InstantiatePointsTheCloneAtItsOwnObjects()
		{
			GameObject clone = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Test/Probe"));
			ViewProbe probe = clone.GetComponent<ViewProbe>();
			Transform box = clone.transform.Find("Box");

			Assert.True(probe.awoken);
			Assert.Same(box.gameObject, probe.target);
			Assert.False(box.gameObject.activeSelf);
			Assert.Same(box.Find("Label").GetComponent<UILabel>(), probe.label);
			Assert.Equal("Hi", probe.label.text);
			Assert.Equal(7, probe.number);
			Assert.Equal(new Vector3(1, 2, 3), probe.offset);
			Assert.Equal(new Component[] { probe.label, box, clone.transform.Find("Tag").GetComponent<ViewProbe>() }, probe.Parts);
			Assert.NotNull(GameObject.Find("Probe(Clone)"));
		}

		[Fact]
		public void ANestedViewIsBuiltInPlaceWithItsOwnReferences()
		{
			GameObject clone = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Test/Probe"));
			Transform tag = clone.transform.Find("Tag");

			Assert.Equal(new Vector3(0, -50, 0), tag.localPosition);
			Assert.Same(tag.Find("Text").GetComponent<UILabel>(), tag.GetComponent<ViewProbe>().label);
			Assert.Equal("tag", tag.GetComponent<ViewProbe>().label.text);
		}

		[Fact]
		public void AReferenceToNothingNamesTheView()
		{
			Write("Test/Broken", @"{ ""name"": ""Broken"", ""components"": [ { ""type"": ""Game.Tests.ViewProbe"", ""fields"": { ""target"": ""Nowhere"" } } ] }");

			var error = Assert.Throws<FormatException>(() => Resources.Load<GameObject>("Test/Broken"));
			Assert.Contains("Test/Broken", error.Message);
			Assert.Contains("Nowhere", error.Message);
		}
	}
}
