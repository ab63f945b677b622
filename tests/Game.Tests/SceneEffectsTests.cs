/*
 * Tests of scene components built the way a loaded scene builds them. Each test creates an
 * inactive GameObject, adds the component, writes its private serialized fields through Set and
 * then activates the object, so the component's start-up code already sees those fields.
 * Engine.Step advances one frame and Engine.Run advances the given number of seconds. Most tests
 * use a TestGame without boot, so only the hand-made objects exist. The components cover mesh
 * combining, UI animation and labels, device tiers, debug-only objects and spline motion; the last
 * test calls Poly2Tri directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Poly2Tri;
using RENNOTIA.CombineMeshes;
using RENNOTIA.FeatureSupport;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 13: components that scenes carry, made as a scene would (inactive object, component,
/// serialized fields, then activated), and the game's triangulation calls.
/// </summary>
public class SceneEffectsTests
{
	/// <summary>Sets serialized fields (name, value pairs), private ones of base classes included.</summary>
	private static T Set<T>(T target, params object[] fields)
	{
		// Reads the arguments as pairs, a name at each even index and its value at the next;
		// Set(c, "a", 1, "b", 2) writes a = 1 and b = 2 and returns c so calls can be nested.
		for (int i = 0; i < fields.Length; i += 2)
			SceneContent.Set(target, (string)fields[i], fields[i + 1]);
		return target;
	}

	private static GameObject Inactive(Transform parent = null)
	{
		GameObject go = new GameObject("scene object");
		go.transform.parent = parent;
		// Deactivated after parenting, so no component added later starts until the test calls
		// SetActive(true).
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Adds a child quad of 4 vertices and 2 triangles at local x, so two quads sharing a material
	/// combine to 8 vertices.
	/// </summary>
	private static MeshRenderer Part(GameObject parent, Material material, float x)
	{
		GameObject go = new GameObject("part");
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, 0, 0);
		Mesh mesh = go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.one, Vector3.up };
		mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return go.GetComponent<MeshRenderer>();
	}

	[Fact]
	public void MeshCombiningMakesOneMeshPerMaterialAndHidesTheSources()
	{
		using (new TestGame(boot: false))
		{
			// Materials with no shader are enough here, since they only serve as distinct keys for
			// grouping.
			Material a = new Material((Shader)null), b = new Material((Shader)null);
			// All three combiners get the same three parts; CombineMeshes and CombineObjects need
			// explicit lists, while CombineChildren finds the children itself.
			foreach (Type type in new[] { typeof(CombineChildren), typeof(CombineMeshes), typeof(CombineObjects) })
			{
				GameObject root = Inactive();
				MeshRenderer[] parts = { Part(root, a, 0), Part(root, a, 2), Part(root, b, 4) };
				Component combiner = root.AddComponent(type);
				if (type == typeof(CombineMeshes))
					Set(combiner, "m_meshesToCombine", parts.Select(p => p.GetComponent<MeshFilter>()).ToArray());
				if (type == typeof(CombineObjects))
					Set(combiner, "m_objectsToCombine", parts.Select(p => p.gameObject).ToArray());
				root.SetActive(true);
				Engine.Step();
				Assert.All(parts, p => Assert.False(p.enabled));
				// Combined meshes are found by name and keyed by material: material a gets two
				// quads (8 vertices), material b gets one (4 vertices).
				Dictionary<Material, int> vertices = root.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh")
					.ToDictionary(f => f.GetComponent<Renderer>().sharedMaterial, f => f.sharedMesh.vertexCount);
				Assert.Equal(new Dictionary<Material, int> { { a, 8 }, { b, 4 } }, vertices);
			}

			// One material: the combined mesh goes onto the object itself.
			GameObject single = Inactive();
			// Two parts with the same material give a single group.
			MeshRenderer[] same = { Part(single, a, 0), Part(single, a, 2) };
			single.AddComponent<CombineChildren>();
			single.SetActive(true);
			Engine.Step();
			// With one group, the combined mesh is placed in the root's own MeshFilter rather than
			// in a child object.
			Assert.Equal(8, single.GetComponent<MeshFilter>().sharedMesh.vertexCount);
			Assert.True(single.GetComponent<Renderer>().enabled);
			Assert.False(same[0].enabled || same[1].enabled);

			// MeshCombine: children at their world places in the object's own mesh, with the first child's material.
			GameObject group = Inactive();
			// The group is at world x = 5, so its children at local x 0 and 2 sit at world x 5 and
			// 7.
			group.transform.position = new Vector3(5, 0, 0);
			MeshRenderer[] children = { Part(group, b, 0), Part(group, b, 2) };
			group.AddComponent<MeshCombine>();
			group.SetActive(true);
			Engine.Step();
			Mesh combined = group.GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(8, combined.vertexCount);
			// Vertex 4 is the first vertex of the second child, at local x = 2, so it lands at
			// world x = 7; the combined vertices are in world coordinates.
			Assert.Equal(new Vector3(7, 0, 0), combined.vertices[4]);
			// Both children here share material b, so the material taken from the first child is
			// b.
			Assert.Same(b, group.GetComponent<Renderer>().sharedMaterial);
			Assert.False(children[0].enabled || children[1].enabled);
		}
	}

	[Fact]
	public void ScreenAnimationCallsItsOneShotCallbackWhenTheClipEnds()
	{
		using (new TestGame(boot: false))
		{
			GameObject go = Inactive();
			UIScreenAnimation animation = Set(go.AddComponent<UIScreenAnimation>(),
				"m_animClipIn", new AnimationClip { name = "in", length = 0.5f }, "m_animClipOut", new AnimationClip { name = "out", length = 1f });
			go.SetActive(true);
			int finished = 0;
			animation.SetOnFinished(() => finished++);
			animation.PlayAnimIn();
			// The in clip lasts 0.5 seconds: nothing has fired at 0.4 seconds, and it has fired
			// once by 0.6 seconds.
			Engine.Run(0.4f);
			Assert.Equal(0, finished);
			Engine.Run(0.2f);
			Assert.Equal(1, finished);

			animation.PlayAnimOut();
			Engine.Run(1.5f);
			// No callback was set again, so the out clip's end fires nothing; the callback was
			// cleared after it ran.
			Assert.Equal(1, finished);

			animation.SetOnFinished(() => finished += 10);
			animation.PlayAnimOut();
			Engine.Run(0.9f);
			Assert.Equal(1, finished);
			Engine.Run(0.2f);
			// The new callback fires only when the 1-second out clip ends, so 1 + 10 = 11.
			Assert.Equal(11, finished);
		}
	}

	/// <summary>
	/// The arguments are the low and medium memory cutoffs in MB, the medium processor count cutoff
	/// and the expected results. Vignette is marked for medium-end devices and is expected on both
	/// high and medium tiers, while fractured destruction is marked for high end only.
	/// </summary>
	[Theory]
	[InlineData(1024, 2048, 4, true, true)]      // 8192 MB, 4 cores: high end
	[InlineData(1024, 16384, 4, true, false)]    // under the medium memory cutoff: medium end
	[InlineData(1024, 2048, 8, true, false)]     // too few cores: medium end
	[InlineData(16384, 32768, 4, false, false)]  // under the low memory cutoff: low end
	public void FeatureSupportChoosesTheDeviceTier(int lowMemory, int mediumMemory, int mediumCores, bool vignette, bool fractured)
	{
		using (new TestGame(boot: false))
		{
			GameObject global = Inactive();
			FeatureSupport support = Set(global.AddComponent<FeatureSupport>(),
				"m_lowEndMemoryCutoff", lowMemory, "m_mediumEndMemoryCutoff", mediumMemory, "m_mediumEndProcessorsCountCutoff", mediumCores);
			// The feature entry type is a private nested class, so it is created by reflection
			// with its non-public constructor allowed.
			Type feature = typeof(FeatureSupport).GetNestedType("Feature", BindingFlags.NonPublic);
			System.Collections.IList features = SceneContent.Get<System.Collections.IList>(support, "m_features");
			features.Add(Set(Activator.CreateInstance(feature, true), "m_featureType", FeatureType.Vignette, "m_supportedDevices", FeatureSupport.DeviceType.MediumEnd));
			features.Add(Set(Activator.CreateInstance(feature, true), "m_featureType", FeatureType.FracturedDestruction, "m_supportedDevices", FeatureSupport.DeviceType.HighEnd));
			// The post-process effect is an active child of the still inactive root, so it starts
			// when the root is activated.
			FXPostProcess fx = Inactive(global.transform).AddComponent<FXPostProcess>();
			fx.gameObject.SetActive(true);
			Set(global.AddComponent<CameraPostProcessContainer>(), "m_vignette", fx);
			Material plain = new Material((Shader)null), featured = new Material((Shader)null);
			MeshRenderer wall = Inactive(global.transform).AddComponent<MeshRenderer>();
			wall.sharedMaterial = plain;
			// ChangeMaterial should swap the wall to the featured material only when fractured
			// destruction is supported.
			Set(wall.gameObject.AddComponent<ChangeMaterial>(), "m_mesh", wall, "m_featuredMaterial", featured, "m_feature", FeatureType.FracturedDestruction);
			wall.gameObject.SetActive(true);
			// The root is activated last, after all feature entries and children are in place.
			global.SetActive(true);

			Assert.Equal(fractured, FeatureSupport.IsFeatureSupported(FeatureType.FracturedDestruction));
			Assert.Equal(vignette, CameraPostProcessContainer.EnableVignette);
			Assert.Equal(vignette, fx.enabled);
			Assert.Same(fractured ? featured : plain, wall.sharedMaterial);
		}
	}

	[Fact]
	public void DebugOnlyObjectsFollowTheBuildSymbols()
	{
		using (new TestGame(boot: false))
		{
			// Created active, so the component runs as soon as it is added.
			GameObject debugOnly = new GameObject("debug only");
			debugOnly.AddComponent<Debug_DestroyInRelease>();
			GameObject enabler = Inactive();
			Set(enabler.AddComponent<RENNOTIA.Debugging.DebugObjectEnabler>(), "m_objects", new[] { new GameObject("dev button") });
			enabler.SetActive(true);
			Engine.Step();
			// Neither UNITY_EDITOR nor DEBUG_MODE is defined in this build, nor IS_NON_DEBUG_BUILD.
			Assert.True(debugOnly == null);
			// The enabler survives; the state of its dev button is not checked.
			Assert.True(enabler != null);
		}
	}

	[Fact]
	public void SplineAnimatorAndGravityFollowTheSpline()
	{
		using (new TestGame(boot: false))
		{
			Spline spline = new GameObject("spline").AddComponent<Spline>();
			foreach (float x in new[] { 0f, 10f, 20f })
			{
				Transform node = new GameObject("node").transform;
				node.parent = spline.transform;
				node.position = new Vector3(x, 0, 0);
			}
			// One custom value per node, so the middle node carries 1 and both ends carry 0.
			spline.customValues = new[] { 0f, 1f, 0f };

			GameObject mover = Inactive();
			Set(mover.AddComponent<SplineAnimatorCustomValue>(), "spline", spline, "speed", 0.25f);
			GameObject body = Inactive();
			body.transform.position = new Vector3(5, 2, 0);
			// The body starts at x = 5, two units above the flat curve at y = 0.
			Set(body.AddComponent<SplineGravitySimulator>(), "spline", spline);
			Rigidbody rigidbody = body.AddComponent<Rigidbody>();
			mover.SetActive(true);
			body.SetActive(true);

			// The body is pulled straight down towards the nearest point of the curve.
			Engine.Run(0.5f);
			// The simulator turns off the rigidbody's built-in gravity and applies its own pull.
			Assert.False(rigidbody.useGravity);
			// The curve is horizontal below the body, so the pull is straight down: negative y
			// velocity and almost none in x.
			Assert.True(rigidbody.velocity.y < -1f && Mathf.Abs(rigidbody.velocity.x) < 0.01f && body.transform.position.y < 2f);

			// Half way along (0.5 after 2 s at speed 0.25): the middle node, whose custom value 1 is blue.
			Engine.Run(1.5f);
			Assert.Equal(10f, mover.transform.position.x, 2);
			Assert.Equal(1f, mover.GetComponent<Renderer>().material.color.b, 2);

			// WrapMode.Once holds the end of the curve.
			Engine.Run(3f);
			// After 5 seconds in total the position would be 1.25 along the curve, so the mover is
			// held at the last node.
			Assert.Equal(new Vector3(20, 0, 0), mover.transform.position);
			// The end node's custom value is 0, which gives red.
			Assert.Equal(Color.red, mover.GetComponent<Renderer>().material.color);
		}
	}

	[Fact]
	public void QuestAndPlayerLevelFillTheirLabels()
	{
		using (TestGame game = new TestGame())
		{
			GameObject questObject = Inactive();
			UILabel title = new GameObject("title").AddComponent<UILabel>(), description = new GameObject("description").AddComponent<UILabel>();
			UISprite sprite = new GameObject("sprite").AddComponent<UISprite>();
			UISlider bar = new GameObject("bar").AddComponent<UISlider>();
			GameObject collect = new GameObject("collect");
			UIQuest quest = Set(questObject.AddComponent<UIQuest>(), "m_title", title, "m_description", description, "m_reward", new GameObject("reward").AddComponent<UILabel>(),
				"m_sprite", sprite, "m_collectButton", collect, "m_progressBar", bar);
			questObject.SetActive(true);

			// A new achievement shows the locked sprite, an empty progress bar and a hidden
			// collect button.
			quest.Populate(SGAchievementsManager.Instance.GetAchievement("spend_gold1").GetDefinition());
			Assert.Equal(new[] { "ACH_SPEND_GOLD1_TITLE", "ACH_SPEND_GOLD1_DESC", "achievement_locked" }, new[] { title.text, description.text, sprite.spriteName });
			Assert.Equal(0f, bar.value);
			Assert.False(collect.activeSelf);
			SGAchievementsManager.Instance.IncrementProgress("spend_gold1", 250);
			quest.UpdateProgress();
			// 250 progress gives a bar of 0.25, so this achievement's target is 1000.
			Assert.Equal(0.25f, bar.value);
			SGAchievementsManager.Instance.IncrementProgress("spend_gold1", 750);
			quest.UpdateProgress();
			// 250 + 750 reaches the target of 1000, which switches the sprite and shows the
			// collect button.
			Assert.Equal("achievement_unlocked", sprite.spriteName);
			Assert.True(collect.activeSelf);

			GameObject levelObject = Inactive();
			UILabel level = new GameObject("level").AddComponent<UILabel>(), experience = new GameObject("experience").AddComponent<UILabel>();
			UISprite experienceBar = new GameObject("experience bar").AddComponent<UISprite>();
			UIPlayerLevel playerLevel = Set(levelObject.AddComponent<UIPlayerLevel>(), "m_levelLabel", level, "m_expLabel", experience, "m_expBar", experienceBar);
			levelObject.SetActive(true);
			playerLevel.AnimateExperience(3, 200, 50, 150);
			// The level label is set at once, while the experience label and bar are animated.
			Assert.Equal("3", level.text);
			game.Wait(1);
			Assert.Equal("150/200", experience.text);
			// After one second the bar reads 150 / 200 = 0.75.
			Assert.Equal(0.75f, experienceBar.fillAmount);
		}
	}

	[Fact]
	public void TriangulationGivesNMinusTwoTrianglesCoveringThePolygon()
	{
		Polygon square = new Polygon(new PolygonPoint(0, 0), new PolygonPoint(1, 0), new PolygonPoint(1, 1), new PolygonPoint(0, 1));
		Polygon lShape = new Polygon(new PolygonPoint(0, 0), new PolygonPoint(2, 0), new PolygonPoint(2, 1), new PolygonPoint(1, 1), new PolygonPoint(1, 2), new PolygonPoint(0, 2));
		// The square is wrapped in a PolygonSet, and its triangles are still read from the polygon
		// itself.
		P2T.Triangulate(new PolygonSet(square));
		P2T.Triangulate(lShape);
		Assert.Equal(2, square.Triangles.Count);
		// A simple polygon with n points gives n − 2 triangles: 2 for the square and 4 for the
		// 6-point L shape.
		Assert.Equal(4, lShape.Triangles.Count);
		// Half the cross product of each triangle's edges is its signed area; the sum is 3, the 2
		// × 2 square less its 1 × 1 corner. A positive sum also means the triangles are
		// counterclockwise.
		Assert.Equal(3.0, lShape.Triangles.Sum(t => ((t.Points[1].X - t.Points[0].X) * (t.Points[2].Y - t.Points[0].Y) - (t.Points[1].Y - t.Points[0].Y) * (t.Points[2].X - t.Points[0].X)) / 2), 6);

		// A clockwise concave outline (a notch in the top edge) as a point set and a constrained one.
		List<TriangulationPoint> notch = new List<TriangulationPoint> { new TriangulationPoint(0, 0), new TriangulationPoint(0, 2), new TriangulationPoint(1, 1), new TriangulationPoint(2, 2), new TriangulationPoint(2, 0) };
		PointSet points = new PointSet(notch);
		// The constraint indices 0 and 1 mark the edge from (0,0) to (0,2) as one that must appear
		// in the result.
		ConstrainedPointSet constrained = new ConstrainedPointSet(notch, new[] { 0, 1 });
		P2T.Triangulate(points);
		P2T.Triangulate(constrained);
		// Both triangulations of the five outline points give 3 triangles, the n − 2 count.
		Assert.Equal(3, points.Triangles.Count);
		Assert.Equal(3, constrained.Triangles.Count);
	}
}
