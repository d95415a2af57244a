using System;
using System.Collections.Generic;

namespace DrabeTix.Algorithms.MathBase
{
	/// <summary>
	/// Holds one CoordCollection per class of y values. Class i starts at y0 + i*cwidth and runs up
	/// to the next class border.
	/// </summary>
	public class CoordCollections : List<CoordCollection>
	{
		public CoordCollections ()
		{
		}

		/// <summary>
		/// This function distributes the points (x and y values in xvec and yvec)
		/// to classes according to their y values. It is assumed that the values for y
		/// lie between y0 and y1.
		/// </summary>
		/// <param name="numClass"> need for memory allocation here </param>
		/// <param name="xvec"> vector containing the x values or region borders/peaks </param>
		/// <param name="yvec"> vector containing the corresponding y values </param>
		/// <param name="y0"> lower border of the relevant histogram part </param>
		/// <param name="cwidth"> size of the y interval of a class </param>
		public void Determine (int numClass, List<int> xvec, List<int> yvec, int y0, double cwidth)
		{
			// The x and y values are paired by index, so lists of unequal length could not be
			// assigned to classes.
			if(xvec.Count!=yvec.Count) throw new Exception("CoordCollections.Determine: x and y vector lengthes different!");	

			// Earlier classes are discarded, so each call rebuilds exactly numClass classes.
			Clear ();

			//allocate memory
			for(int i=0;i<numClass;i++) this.Add(new CoordCollection());

			//build the classes
			int pos;
			for (int i = 0; i < xvec.Count; i++)
			{
				// For example, y0 = 10, cwidth = 2.5 and y = 17 give 7/2.5 truncated to 2. The
				// next line limits the index to 0..numClass-1, so values outside the range land in
				// an end class.
				pos = (int)((yvec[i] - y0) / cwidth);
				MathFunctions.Limitate<int>(ref pos, 0, numClass-1);
				this[pos].Add(xvec[i], yvec[i]);
			}
		}

		/// <summary>
		/// Checks whether one of the halves of this Collection is empty. 
		/// </summary>
		/// <returns> whether the first, the second or no half is empty</returns>
		public EmptyHalf DetectEmptyHalf ()
		{
			// With an odd Count the middle class belongs to the second half. With Count 0 or 1 the
			// first half has no classes and Left is returned.
			int firstHalf = Count/2;
			bool firstEmpty=true;
			
			for (int i = 0; i < firstHalf; i++)
			{
				if(this[i].Count>0) 
				{
					firstEmpty=false;
					break;
				}
			}
			if(firstEmpty) return EmptyHalf.Left;

			bool secondEmpty=true;
			for (int i = firstHalf; i < Count; i++)
			{
				if(this[i].Count>0)
				{
					secondEmpty=false;
					break;
				}
			}
			if(secondEmpty) return EmptyHalf.Right;

			return EmptyHalf.None;
		}

		/// <summary>
		/// Checks whether this Collection has a large amount of full positions or much single
		/// occupied positions. 
		/// </summary>
		/// <returns> true if more than 75% of the positions are occupied</returns>
		public bool DetectFullInterval ()
		{
			int numFull=0;

			//compute number of full positions
			for (int i = 0; i < Count; i++)
			{
				if(this[i].Count>0) numFull++;
			}
			// Needs strictly more than 75%. For example, 10 classes with 8 occupied gives 8 > 7.5,
			// which is true.
			return (numFull>0.75*Count);
		}

		/// <summary>
		/// Adds the differences of the numbers of elements in the classes, if only one element is occupied, it is added twice
		/// This number is used for controlling the success of the accumulation analysis - a high (much higher than N/2) tells
		/// us that there are too many classes
		/// </summary>
		/// <returns></returns>
		public int AddDifferences ()
		{
			if(Count<1) return 0;
			// The first and last counts act as steps up from and down to an empty class outside
			// the range, so a single occupied class of n points scores 2n. Counts 3,5,0 give
			// 3+2+5+0 = 10.
			int sum=this[0].Count;

			for (int i = 1; i < Count; i++)
			{
				sum+=Math.Abs(this[i].Count-this[i-1].Count);
			}
			return (sum+this[Count-1].Count);
		}

		/// <summary>
		/// clears all containers in the collection
		/// </summary>
		public void ClearCollections ()
		{
			foreach(CoordCollection coll in this) coll.Clear();
		}
	}
}
