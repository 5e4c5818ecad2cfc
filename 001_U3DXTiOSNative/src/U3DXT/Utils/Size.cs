using System;

namespace U3DXT.Utils
{
	/// <summary>
	/// The Size class.
	/// </summary>
	public struct Size
	{
		/// <summary>
		/// Width and Height are plain public fields, so a Size is copied by value and any field may
		/// be set directly.
		/// </summary>
		public float Width;										///< The width
		public float Height;									///< The height

		/// <summary>
		/// Initializes a new instance of the <see cref="U3DXT.Utils.Size"/> struct.
		/// </summary>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		public Size(float width = 0, float height = 0)
		{
			this.Width = width;
			this.Height = height;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="U3DXT.Utils.Size"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="U3DXT.Utils.Size"/>.</returns>
		public override string ToString()
		{
			return string.Format("(width:{0}, height:{1})", Width, Height);
		}

		/// <summary>
		/// Serves as a hash function for a <see cref="U3DXT.Utils.Size"/> object.
		/// </summary>
		/// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
		public override int GetHashCode()
		{
			// Shift binds tighter than XOR, so this is Width hash XOR (Height hash shifted left
			// 2); the shift makes (1, 2) and (2, 1) usually hash differently.
			return (Width.GetHashCode() << 0 ^ Height.GetHashCode() << 2);
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="U3DXT.Utils.Size"/>.
		/// </summary>
		/// <param name="other">The <see cref="System.Object"/> to compare with the current <see cref="U3DXT.Utils.Size"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current
		/// <see cref="U3DXT.Utils.Size"/>; otherwise, <c>false</c>.</returns>
		public override bool Equals(object other)
		{
			if (!(other is Size)) return false;
			Size s = (Size)other;
			// float.Equals treats NaN as equal to NaN, which keeps Equals consistent with
			// GetHashCode.
			return this.Width.Equals(s.Width) && this.Height.Equals(s.Height);
		}
	}
}
