namespace solroRio.PDFWriter
{
    /// <summary>
    /// A three-component vector; PageTextInfo.IsSameLine builds page points as (x, y, 1) and uses
    /// the cross product to measure a point's distance from a baseline.
    /// </summary>
    internal struct Vector
    {
        internal float X;
        internal float Y;
        internal float Z;

        internal Vector(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        internal float LengthSquared
        {
            get { return this.X * this.X + this.Y * this.Y + this.Z * this.Z; }
        }

        internal Vector Subtract(Vector other)
        {
            return new Vector(this.X - other.X, this.Y - other.Y, this.Z - other.Z);
        }

        internal Vector Cross(Vector other)
        {
            return new Vector(this.Y * other.Z - this.Z * other.Y,
                this.Z * other.X - this.X * other.Z,
                this.X * other.Y - this.Y * other.X);
        }
    }
}
