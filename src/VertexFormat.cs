using System;
using System.Collections.Generic;

namespace RenderStack
{
	/// <summary>
	/// Attributes lie one after another in the vertex, in the order they are added.
	/// </summary>
	[Serializable]
	public class VertexFormat
	{
		#region Attributes

		List<Attribute> attributes = new List<Attribute>();
		int stride;

		#endregion

		#region Properties

		// byte size of one vertex
		public int Stride { get { return stride; } }

		#endregion

		#region Methods

		public void Add(Attribute attribute)
		{
			attribute.Offset = stride;
			stride += attribute.Size;
			attributes.Add(attribute);
		}

		// null when no attribute has that usage and index
		public Attribute FindAttribute(VertexUsage usage, int index)
		{
			foreach (Attribute attribute in attributes)
			{
				if (attribute.Usage == usage && attribute.Index == index) return attribute;
			}
			return null;
		}

		#endregion
	}
}
