using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

namespace SolvoTix
{
  /// <summary>
  /// Rozšiřující metody pro kolekce.
  /// </summary>
  public static class CExtensionForCollections
  {
    #region Array

    /// <summary>
    /// Vrací náhodný prvek pole typu object.
    /// </summary>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static object RandomValue(this Array pArray)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      // Ranks 1 to 3 take the direct GetValue overloads; higher ranks build an index array of the
      // matching length.
      switch (pArray.Rank)
      {
        case 1:
          // Unity's integer Random.Range excludes the upper bound, so every index stays within the
          // array.
          return pArray.GetValue(Random.Range(0, pArray.GetLength(0)));
        case 2:
          return pArray.GetValue(
              Random.Range(0, pArray.GetLength(0)),
              Random.Range(0, pArray.GetLength(1)));
        case 3:
          return pArray.GetValue(
              Random.Range(0, pArray.GetLength(0)),
              Random.Range(0, pArray.GetLength(1)),
              Random.Range(0, pArray.GetLength(2)));
        default:
          int[] iArray = new int[pArray.Rank];
          for (int i = 0; i < pArray.Rank; i++)
          {
            iArray[i] = Random.Range(0, pArray.GetLength(i));
          }
          return pArray.GetValue(iArray);
      }
    }

    /// <summary>
    /// Vrací náhodný prvek pole typu object v rozsahu Min a Max.
    /// </summary>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <param name="pMin">Minimální index.</param>
    /// <param name="pMax">Maximální index.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Hodnota Min je větší než hodnota Max.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static object RandomValue(this Array pArray, int pMin, int pMax)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      // Refuses an empty range, since Random.Range(n, n) would return n, which lies past the
      // intended range.
      if (pMax <= pMin)
      {
        throw new Exception("Max (" + pMax + ") is larger or equal to Min (" + pMin + ")");
      }
      // Indexes only dimension one, so a multidimensional array throws here; pMin and pMax are not
      // checked against the array length.
      return pArray.GetValue(Random.Range(pMin, pMax));
    }

    #endregion Array

    #region List

    /// <summary>
    /// Vrací náhodný prvek pole typu T.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pList">Seznam, ze kterého se vybírá.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static T RandomValue<T>(this IList<T> pList)
    {
      if (pList == null)
      {
        throw new ArgumentNullException("pList");
      }

      if (pList.Count == 0)
      {
        throw new Exception("Collection is empty");
      }

      // An upper bound of Count is valid because Random.Range with ints never returns its maximum.
      return pList.RandomValue(0, pList.Count);
    }

    /// <summary>
    /// Vrací náhodný prvek pole typu T v rozsahu Min a Max.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <param name="pMin">Minimální index.</param>
    /// <param name="pMax">Maximální index.</param>
    /// <returns>Náhodný prvek pole.</returns>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Hodnota Min je větší než hodnota Max.</exception>
    public static T RandomValue<T>(this IList<T> pArray, int pMin, int pMax)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pMax <= pMin)
      {
        throw new Exception("Max (" + pMax + ") is larger or equal to Min (" + pMin + ")");
      }

      return pArray[Random.Range(pMin, pMax)];
    }

    #endregion List

    #region ICollection

    /// <summary>
    /// Vrací náhodný prvek pole typu T v rozsahu Min a Max.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <param name="pMin">Minimální index.</param>
    /// <param name="pMax">Maximální index.</param>
    /// <returns>Náhodný prvek pole.</returns>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Hodnota Min je větší než hodnota Max.</exception>
    public static T RandomValue<T>(this ICollection<T> pArray, int pMin, int pMax)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pMax <= pMin)
      {
        throw new Exception("Max (" + pMax + ") is larger or equal to Min (" + pMin + ")");
      }

      // ElementAt walks the collection for types without indexed access, so the cost grows with
      // the chosen index.
      return pArray.ElementAt(Random.Range(pMin, pMax));
    }

    #endregion ICollection

    #region One dimension

    /// <summary>
    /// Vrací náhodný prvek pole typu T.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static T RandomValue<T>(this T[] pArray)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pArray.GetLength(0) == 0)
      {
        throw new Exception("Collection is empty");
      }

      return pArray.RandomValue(0, pArray.Length);
    }

    /// <summary>
    /// Vrací náhodný prvek pole typu T v rozsahu Min a Max.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <param name="pMin">Minimální index.</param>
    /// <param name="pMax">Maximální index.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Hodnota Min je větší než hodnota Max.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static T RandomValue<T>(this T[] pArray, int pMin, int pMax)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pMax <= pMin)
      {
        throw new Exception("Max (" + pMax + ") is larger or equal to Min (" + pMin + ")");
      }

      return pArray[Random.Range(pMin, pMax)];
    }

    #endregion One dimension

    #region Two dimension

    /// <summary>
    /// Vrací náhodný prvek pole typu T.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static T RandomValue<T>(this T[][] pArray)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pArray.All(pRow => pRow.Length == 0))
      {
        throw new Exception("Collection is empty");
      }

      // Empty inner rows hold no element, so the pick is repeated until a row has one.
      T[] row = pArray[Random.Range(0, pArray.GetLength(0))];
      while (row.Length == 0)
        row = pArray[Random.Range(0, pArray.GetLength(0))];
      return row[Random.Range(0, row.Length)];
    }

    /// <summary>
    /// Vrací náhodný prvek pole typu T.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static T RandomValue<T>(this T[,] pArray)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      // The product is zero when any dimension is empty, and then no index exists.
      if (pArray.GetLength(0) * pArray.GetLength(1) == 0)
      {
        throw new Exception("Collection is empty");
      }

      return pArray[Random.Range(0, pArray.GetLength(0)), Random.Range(0, pArray.GetLength(1))];
    }

    #endregion Two dimension

    #region Three dimension

    /// <summary>
    /// Vrací náhodný prvek pole typu T.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static T RandomValue<T>(this T[][][] pArray)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pArray.GetLength(0) == 0)
      {
        throw new Exception("Collection is empty");
      }

      // Each level is picked on its own, so elements in shorter rows are chosen more often than
      // those in longer ones.
      T[][] plane = pArray[Random.Range(0, pArray.GetLength(0))];
      T[] row = plane[Random.Range(0, plane.Length)];
      return row[Random.Range(0, row.Length)];
    }

    /// <summary>
    /// Vrací náhodný prvek pole typu T.
    /// </summary>
    /// <typeparam name="T">Typ prvků pole.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    /// <returns>Náhodný prvek pole.</returns>
    public static T RandomValue<T>(this T[,,] pArray)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pArray.GetLength(0) * pArray.GetLength(1) * pArray.GetLength(2) == 0)
      {
        throw new Exception("Collection is empty");
      }

      return pArray[Random.Range(0, pArray.GetLength(0)),
      Random.Range(0, pArray.GetLength(1)),
      Random.Range(0, pArray.GetLength(2))];
    }

    #endregion Three dimension

    #region IDictionary

    /// <summary>
    /// Vrací náhodný klíč prvku v kolekci.
    /// </summary>
    /// <typeparam name="TKey">Typ klíče.</typeparam>
    /// <typeparam name="TValue">Typ hodnoty.</typeparam>
    /// <param name="pDictionary">Datová struktura, ze které se vybírá.</param>
    /// <returns>Klíč vybraného prvku.</returns>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    public static TKey RandomKey<TKey, TValue>(this IDictionary<TKey, TValue> pDictionary)
    {
      if (pDictionary == null)
      {
        throw new ArgumentNullException("pDictionary");
      }

      if (pDictionary.Count == 0)
      {
        throw new Exception("Collection is empty");
      }

      // Keys are read through ElementAt, which follows the dictionary's own enumeration order.
      return pDictionary.Keys.RandomValue(0, pDictionary.Count);
    }

    /// <summary>
    /// Vrací náhodný prvek typu TValue.
    /// </summary>
    /// <typeparam name="TKey">Typ klíče.</typeparam>
    /// <typeparam name="TValue">Typ hodnoty.</typeparam>
    /// <param name="pDictionary">Datová struktura, ze které se vybírá.</param>
    /// <returns>Hodnota vybraného prvku.</returns>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    public static TValue RandomValue<TKey, TValue>(this IDictionary<TKey, TValue> pDictionary)
    {
      if (pDictionary == null)
      {
        throw new ArgumentNullException("pDictionary");
      }

      if (pDictionary.Count == 0)
      {
        throw new Exception("Collection is empty");
      }

      // Values are picked independently of RandomKey, so the two calls do not return a matching
      // pair.
      return pDictionary.Values.RandomValue(0, pDictionary.Count);
    }

    #endregion IDictionary

    #region SubClasses

    /// <summary>
    /// Vrací náhodný prvek typu TValue.
    /// </summary>
    /// <typeparam name="TKey">Typ klíče.</typeparam>
    /// <typeparam name="TValue">Typ hodnoty.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <returns>Hodnota vybraného prvku.</returns>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Vstupní pole je prázdné.</exception>
    public static TValue RandomValue<TKey, TValue>(
        this Dictionary<TKey, TValue>.ValueCollection pArray)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pArray.Count == 0)
      {
        throw new Exception("Collection is empty");
      }

      return pArray.RandomValue(0, pArray.Count);
    }

    /// <summary>
    /// Vrací náhodný prvek typu TValue v rozsahu Min a Max.
    /// </summary>
    /// <typeparam name="TKey">Typ klíče.</typeparam>
    /// <typeparam name="TValue">Typ hodnoty.</typeparam>
    /// <param name="pArray">Pole, ze kterého se vybírá.</param>
    /// <param name="pMin">Minimální index.</param>
    /// <param name="pMax">Maximální index.</param>
    /// <returns>Hodnota vybraného prvku.</returns>
    /// <exception cref="ArgumentNullException">Vstupní pole je null.</exception>
    /// <exception cref="Exception">Hodnota Min je větší než hodnota Max.</exception>
    public static TValue RandomValue<TKey, TValue>(
        this Dictionary<TKey, TValue>.ValueCollection pArray, int pMin, int pMax)
    {
      if (pArray == null)
      {
        throw new ArgumentNullException("pArray");
      }

      if (pMax <= pMin)
      {
        throw new Exception("Max (" + pMax + ") is larger or equal to Min (" + pMin + ")");
      }
      // Walks the value collection up to the chosen index.
      return pArray.ElementAt(Random.Range(pMin, pMax));
    }
    #endregion SubClasses

  }
}
