using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts with an empty scene, as Unity does after loading one.
/// </summary>
public abstract class SceneTest {
	protected SceneTest() {
		Host.Unload ();
	}

	protected static void AssertNear(Vector3 expected, Vector3 actual) {
		Assert.True ((expected - actual).magnitude < 0.01f, "expected " + expected + ", was " + actual);
	}
}
