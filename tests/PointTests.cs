using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using RenderStack;
using Xunit;

public class PointTests
{
	[Fact]
	public void PointWithCornersSurvivesRoundTrip()
	{
		Point point = new Point();
		Corner first = new Corner();
		Corner second = new Corner();
		point.Corners.Add(first);
		point.Corners.Add(second);

		// The second corner also goes in on its own, so its copy tells which slot it came back in.
		BinaryFormatter formatter = new BinaryFormatter();
		MemoryStream stream = new MemoryStream();
		formatter.Serialize(stream, new object[] { point, second });
		stream.Position = 0;
		object[] restored = (object[])formatter.Deserialize(stream);

		Point copy = (Point)restored[0];
		Assert.Equal(2, copy.Corners.Count);
		Assert.NotNull(copy.Corners[0]);
		Assert.NotSame(copy.Corners[0], copy.Corners[1]);
		Assert.Same(restored[1], copy.Corners[1]);
	}
}
