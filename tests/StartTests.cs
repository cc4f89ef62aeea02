/*
 * Feeds the example input file through Program.Run and checks chosen lines of its printed state:
 * the title menu, the level-select icons, and then the player and camera once level1 is running.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheExampleWalksFromTheTitleIntoTheFirstLevel ()
	{
		Run.Reset();
		StringWriter output = new StringWriter();
		Program.Run(new StringReader(File.ReadAllText("example-input.txt")), output);
		// Each line is trimmed before comparing, which removes any carriage return left after the
		// split on '\n'.
		string[] lines = output.ToString().Trim().Split('\n');

		Assert.Equal("title | time 0.00 | menu TOP > PLAY | music track0 volume 1", lines[0].Trim());
		Assert.Equal("title | time 0.00 | menu LEVELSELECT > LOADLEVEL_story | icons story_iconDim level1_iconDim level2_iconDim | music track0 volume 1", lines[2].Trim());
		Assert.StartsWith("story", lines[3]);
		Assert.StartsWith("level1", lines[9]);
		Assert.Matches(@"^level1 \| time 1\.\d\d \| player \(0\.00, 1\.00, 3\.00\) \| camera \(0\.00, 3\.50, -1\.33\) \| past selves 0 \| rewind overlay off \| fade on \| music track0 volume 1$", lines[11].Trim());
	}
}
