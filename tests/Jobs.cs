using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One short test a job of ../shared/PLAN.md §2, through the host's scene.
public class Jobs
{
	static Scene start() => Scene.load(Path.GetTempFileName());

	[Fact]
	public void start_shows_the_map()
	{
		Scene s = start();
		Assert.Equal(5, Global.typeGame);
		Assert.True(s.map.activeSelf);
		Assert.Contains("music theme", Player.events);
	}
}
