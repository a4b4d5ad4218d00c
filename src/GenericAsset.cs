using System;

namespace RenderStack
{
	/// <summary>
	/// Base of the asset types; each one saves and restores its own fields (see Buffer).
	/// </summary>
	[Serializable]
	public class GenericAsset
	{
	}
}
