namespace SolvoTix
{
  /// <summary>
  /// Represents an immutable pair of values.
  /// </summary>
  public sealed class Tuple<T1, T2> : System.IEquatable<Tuple<T1, T2>>
  {
    private readonly T1 item1;
    private readonly T2 item2;

    /// <summary>
    /// Initializes a new instance of the <see cref="Tuple{T1, T2}"/> class.
    /// </summary>
    /// <param name="item1">First item.</param>
    /// <param name="item2">Second item.</param>
    public Tuple(T1 item1, T2 item2)
    {
      this.item1 = item1;
      this.item2 = item2;
    }

    /// <summary>
    /// Returns the first item.
    /// </summary>
    /// <value>The first item.</value>
    public T1 Item1 { get { return item1; } }


    /// <summary>
    /// Gets the second item.
    /// </summary>
    /// <value>The second item.</value>
    public T2 Item2 { get { return item2; } }


    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current tuple.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents the current tuple.
    /// </returns>
    public override string ToString()
    {
      return string.Format("Tuple({0}, {1})", item1, item2);
    }

    /// <summary>
    /// Serves as a hash function for a tuple.
    /// </summary>
    /// <returns>
    /// A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.
    /// </returns>
    public override int GetHashCode()
    {
      int hash = 17;
      // Classic 17/23 hash combine; a null item adds 0, so (null, x) hashes differently from (x,
      // null) because of the multiply.
      hash = hash * 23 + (item1 != null ? item1.GetHashCode() : 0);
      hash = hash * 23 + (item2 != null ? item2.GetHashCode() : 0);
      return hash;
    }

    /// <summary>
    /// Determines whether the specified <see cref="System.Object"/> is equal to the current tuple.
    /// </summary>
    /// <param name="o">The <see cref="System.Object"/> to compare with the current tuple.</param>
    /// <returns>
    /// <c>true</c> if the specified <see cref="System.Object"/> is equal to the current tuple; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object o)
    {
      Tuple<T1, T2> tuple = o as Tuple<T1, T2>;

      // Casting to object here would be clearer; as written it goes through the == operator below,
      // which handles null.
      if (tuple == null)
      {
        return false;
      }
      // Any instance of another type, including a different generic instantiation, is never equal.
      return this == tuple;
    }

    /// <summary>
    /// Determines whether the specified tuple is equal to the current tuple.
    /// </summary>
    /// <param name="other">The tuple to compare with the current tuple.</param>
    /// <returns>
    /// <c>true</c> if the specified tuple is equal to the current tuple; otherwise, <c>false</c>.
    /// </returns>
    public bool Equals(Tuple<T1, T2> other)
    {
      return this == other;
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="a">The first tuple.</param>
    /// <param name="b">The second tuple.</param>
    /// <returns>The result of the operator.</returns>
    public static bool operator ==(Tuple<T1, T2> a, Tuple<T1, T2> b)
    {
      // If both are null, or both are same instance, return true.
      if (System.Object.ReferenceEquals(a, b))
      {
        return true;
      }

      // If one is null, but not both, return false.
      if (((object)a == null) || ((object)b == null))
      {
        return false;
      }

      // Returns early when only a's item is null; Object.Equals below also handles the reverse
      // case, giving the same result.
      if ((object)a.item1 == null && (object)b.item1 != null)
        return false;
      if ((object)a.item2 == null && (object)b.item2 != null)
        return false;

      // Object.Equals treats two nulls as equal and otherwise calls the item's own Equals.
      return System.Object.Equals(a.item1, b.item1) && System.Object.Equals(a.item2, b.item2);
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="a">The first tuple.</param>
    /// <param name="b">The second tuple.</param>
    /// <returns>The result of the operator.</returns>
    public static bool operator !=(Tuple<T1, T2> a, Tuple<T1, T2> b)
    {
      return !(a == b);
    }

    /// <summary>
    /// Passes both items to the callback in order; a null delegate throws.
    /// </summary>
    public void Unpack(System.Action<T1, T2> unpackerDelegate)
    {
      unpackerDelegate(item1, item2);
    }
  }

  /// <summary>
  /// Represents an immutable triple of values.
  /// </summary>
  public sealed class Tuple<T1, T2, T3> : System.IEquatable<Tuple<T1, T2, T3>>
  {
    private readonly T1 item1;
    private readonly T2 item2;
    private readonly T3 item3;

    /// <summary>
    /// Initializes a new instance of the <see cref="Tuple{T1, T2, T3}"/> class.
    /// </summary>
    /// <param name="item1">First item.</param>
    /// <param name="item2">Second item.</param>
    /// <param name="item3">Third item.</param>
    public Tuple(T1 item1, T2 item2, T3 item3)
    {
      this.item1 = item1;
      this.item2 = item2;
      this.item3 = item3;
    }

    /// <summary>
    /// Returns the first item.
    /// </summary>
    /// <value>The first item.</value>
    public T1 Item1 { get { return item1; } }

    /// <summary>
    /// Gets the second item.
    /// </summary>
    /// <value>The second item.</value>
    public T2 Item2 { get { return item2; } }

    /// <summary>
    /// Gets the third item.
    /// </summary>
    /// <value>The third item.</value>
    public T3 Item3 { get { return item3; } }


    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current tuple.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents the current tuple.
    /// </returns>
    public override string ToString()
    {
      return string.Format("Tuple({0}, {1}, {2})", item1, item2, item3);
    }

    /// <summary>
    /// Serves as a hash function for a tuple.
    /// </summary>
    /// <returns>
    /// A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.
    /// </returns>
    public override int GetHashCode()
    {
      // Same 17/23 combine as the pair, with one more round for the third item.
      int hash = 17;
      hash = hash * 23 + (item1 != null ? item1.GetHashCode() : 0);
      hash = hash * 23 + (item2 != null ? item2.GetHashCode() : 0);
      hash = hash * 23 + (item3 != null ? item3.GetHashCode() : 0);
      return hash;
    }

    /// <summary>
    /// Determines whether the specified tuple is equal to the current tuple.
    /// </summary>
    /// <param name="other">The tuple to compare with the current tuple.</param>
    /// <returns>
    /// <c>true</c> if the specified tuple is equal to the current tuple; otherwise, <c>false</c>.
    /// </returns>
    public bool Equals(Tuple<T1, T2, T3> other)
    {
      return this == other;
    }

    /// <summary>
    /// Determines whether the specified <see cref="System.Object"/> is equal to the current tuple.
    /// </summary>
    /// <param name="o">The <see cref="System.Object"/> to compare with the current tuple.</param>
    /// <returns>
    /// <c>true</c> if the specified <see cref="System.Object"/> is equal to the current tuple; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object o)
    {
      Tuple<T1, T2, T3> tuple = o as Tuple<T1, T2, T3>;

      if (tuple == null)
      {
        return false;
      }
      return this == tuple;
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="a">The first tuple.</param>
    /// <param name="b">The second tuple.</param>
    /// <returns>The result of the operator.</returns>
    public static bool operator ==(Tuple<T1, T2, T3> a, Tuple<T1, T2, T3> b)
    {
      // If both are null, or both are same instance, return true.
      if (System.Object.ReferenceEquals(a, b))
      {
        return true;
      }

      // If one is null, but not both, return false.
      if (((object)a == null) || ((object)b == null))
      {
        return false;
      }

      if ((object)a.item1 == null && (object)b.item1 != null)
        return false;
      if ((object)a.item2 == null && (object)b.item2 != null)
        return false;
      if ((object)a.item3 == null && (object)b.item3 != null)
        return false;

      // All three items must match; the first mismatch stops the comparison.
      return System.Object.Equals(a.item1, b.item1) && System.Object.Equals(a.item2, b.item2) && System.Object.Equals(a.item3, b.item3);
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="a">The first tuple.</param>
    /// <param name="b">The second tuple.</param>
    /// <returns>The result of the operator.</returns>
    public static bool operator !=(Tuple<T1, T2, T3> a, Tuple<T1, T2, T3> b)
    {
      return !(a == b);
    }

    public void Unpack(System.Action<T1, T2, T3> unpackerDelegate)
    {
      unpackerDelegate(item1, item2, item3);
    }
  }
}
