using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	// Drives the start's line handling as a user does, and gives what it prints.
	internal static string Run(TestScene scene, string input)
	{
		var output = new StringWriter();
		scene.Run(new StringReader(input), output);
		return output.ToString();
	}

	[Fact]
	public void GenerateShaShowsTheHashOfTheText()
	{
		Assert.Equal("lbl_SHA: ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad\n", Run(new TestScene(null), "txt_SHAClearText abc\nGenerateSHA\n"));
	}

	[Fact]
	public void EscapeAsksQuitAndEndsTheLoop()
	{
		var scene = new TestScene(null);
		Run(scene, "txt_SHAClearText x\n");
		Assert.False(Application.quitRequested);

		Assert.Equal("", Run(scene, "escape\nGenerateSHA\n"));
		Assert.True(Application.quitRequested);
	}
}
