using System;

namespace RenderStack
{
	/// <summary>
	/// One corner of a point; Point keeps its corners in a serializable list.
	/// </summary>
	[Serializable]
	public class Corner
	{
	}
}
