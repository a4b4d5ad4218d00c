/*
 * Serializable point that holds the list of its Corner objects.
 */
using System;
using System.Collections.Generic;

using OpenTK;

namespace RenderStack
{
	[Serializable]
	public class Point
	{
		public List<Corner> Corners = new List<Corner>();
	}
}
