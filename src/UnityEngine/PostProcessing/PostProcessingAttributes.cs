namespace UnityEngine.PostProcessing
{
	/// <summary>
	/// Only stores the lower bound; nothing in this class clamps the value.
	/// </summary>
	public sealed class MinAttribute : PropertyAttribute
	{
		public readonly float min;
		public MinAttribute(float min)
		{
			this.min = min;
		}
	}

	// Use [Trackball] attributes to build custom color wheels in the Inspector.
	public sealed class TrackballAttribute : PropertyAttribute
	{
		public readonly string method;

		/// <summary>
		/// The method is named by a string, so renaming it won't update this attribute.
		/// </summary>
		public TrackballAttribute(string method)
		{
			this.method = method;
		}
	}

	public sealed class TrackballGroupAttribute : PropertyAttribute
	{
		public TrackballGroupAttribute()
		{ }
	}

	// Use [GetSet] attributes to expose private serialized fields in the Inspector.
	public sealed class GetSetAttribute : PropertyAttribute
	{
		public readonly string name;
		public bool dirty;

		public GetSetAttribute(string name)
		{
			this.name = name;
		}
	}
}
