using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Compares two strings and returns a value indicating whether one is less than, equal to, or greater than the other.
/// </summary>
public class NaturalSortComparer<T> : IComparer<string>, IDisposable
{
    #region Fields
    //An instance is required for the table.

    /// <summary>
    /// A value indicating whether sorting is in ascending order
    /// </summary>
    private readonly bool isAscending;

    /// <summary>
    /// A table containing strings already extracted into parts.
    /// </summary>
    private Dictionary<string, string[]> table = new Dictionary<string, string[]>();
    #endregion

    #region Constructors and destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="NaturalSortComparer"/> class.
    /// </summary>
    /// <param name="inAscendingOrder">if set to <c>true</c> then sorting will be ascending.</param>
    public NaturalSortComparer(bool inAscendingOrder = true)
    {
        this.isAscending = inAscendingOrder;
    }

    /// <summary>
    /// Public entry point that forwards to the explicit interface implementation.
    /// </summary>
    public int Compare(string x, string y)
    {
        return ((IComparer<string>)this).Compare(x, y);
    }
    #endregion
    #region IComparer<string> Members

    int IComparer<string>.Compare(string x, string y)
    {
        // Equal strings, including two nulls, return 0 before any null dereference. A single null
        // throws below.
        if (x == y) { return 0; }
        string[] x1, y1;

        if (!this.table.TryGetValue(x, out x1))
        {
            // Spaces are removed and digit runs kept as their own parts. For example, "a 10b"
            // gives ["a","10","b"], so "a2" sorts before "a10". Results are cached per string.
            x1 = Regex.Split(x.Replace(" ", string.Empty), "([0-9]+)");
            table.Add(x, x1);
        }

        if (!table.TryGetValue(y, out y1))
        {
            y1 = Regex.Split(y.Replace(" ", string.Empty), "([0-9]+)");
            table.Add(y, y1);
        }

        int returnVal;

        for (int i = 0; i < x1.Length && i < y1.Length; i++)
        {
            if (x1[i] != y1[i])
            {
                returnVal = PartCompare(x1[i], y1[i]);
                return isAscending ? returnVal : -returnVal;
            }
        }
        // When all shared parts are equal, the string with more parts sorts first. For example,
        // "a1b" comes before "a1".
        if (y1.Length > x1.Length)
        {
            returnVal = 1;
        }
        else if (x1.Length > y1.Length)
        {
            returnVal = -1;
        }
        else
        {
            returnVal = 0;
        }

        return isAscending ? returnVal : -returnVal;
    }
    #endregion
    #region Private methods

    /// <summary>
    /// Compares the specified parts.
    /// </summary>
    /// <param name="left">The first part.</param>
    /// <param name="right">The second part.</param>
    /// <returns>Value of comparison.</returns>
    private static int PartCompare(string left, string right)
    {
        int x, y;
        // Numeric compare only when both parts parse as int. A digit run beyond int range falls
        // back to text order.
        if (!int.TryParse(left, out x))
            return left.CompareTo(right);

        if (!int.TryParse(right, out y))
            return left.CompareTo(right);

        return x.CompareTo(y);
    }
    #endregion
    #region IDisposable Members

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    public void Dispose()
    {
        // The comparer cannot be used after Dispose, because table becomes null.
        table.Clear();
        table = null;
    }
    #endregion
}
