using System;
using System.Collections.Generic;
using System.Collections;

namespace Docs.Excel
	{
	/// <summary>
	/// Strings.
	/// </summary>
	internal class SST
		{
		/// <summary>
		/// Total number of values.
		/// </summary>
		internal uint TotalStrings;
		/// <summary>
		/// Total number of unique values
		/// </summary>
		internal uint TotalUniqueStrings;
		/// <summary>
		/// Unique strings.
		/// </summary>
		public List<RichTextString> RichStringList;
		/// <summary>
		/// Sorted string list.
		/// </summary>
		public SortedList<RichTextString,int> stringList;
		/// <summary>
		/// Owner.
		/// </summary>
		internal ExcelWorkbook parentWorkbook;
		/// <summary>
		/// Sorted strings in array for optimal write process needs.
		/// </summary>
		public SSTString[][] SSTStrings;


		/// <summary>
		/// Initialize parameter.
		/// </summary>
		/// <param name="parentWorkbook">Workbook.</param>
		public SST(ExcelWorkbook parentWorkbook)
			{
			this.parentWorkbook = parentWorkbook;
			TotalStrings = 0;
			TotalUniqueStrings=0;
			RichStringList = new List<RichTextString>();
			stringList = new SortedList<RichTextString,int>();
			}
		/// <summary>
		/// Add string into collection.
		/// </summary>
		/// <param name="UserString">String for adding.</param>
		public int AddUserStrings(RichTextString UserString)
			{
			// Counts every call, duplicates included. TotalUniqueStrings counts only new entries.
			TotalStrings++;
			int resultIndex = ContainsString(UserString);
			if (resultIndex==-1)
				{
				// The value is the insertion order, which is the index callers store. Reached only
				// when ContainsString found no match, since SortedList.Add throws on a duplicate
				// key.
				stringList.Add(UserString,stringList.Count);
				TotalUniqueStrings++;
				return stringList.Count-1;
				}
			return resultIndex;
			}

		/// <summary>
		/// Current count of strings.
		/// </summary>
		public int Count
			{
			get	
				{ 
				return this.RichStringList.Count;
				}
			}
		/// <summary>
		/// Returns the index of the string with the same parameters in the collection, or -1 if there is none.
		/// </summary>
		/// <param name="UserString">String for checking.</param>
		/// <returns>Index of the string with the same parameters, or -1.</returns>
		private int ContainsString(RichTextString UserString)
			{
			// Binary search over the sorted keys, comparing text first, then font indexes. It
			// relies on the keys being ordered the same way. minIndex and maxIndex are exclusive
			// bounds, and the search ends when they are adjacent.
			IList<RichTextString> richStringList=stringList.Keys;
			int index=richStringList.Count/2;
			int minIndex=-1, maxIndex=stringList.Count;
			if (richStringList.Count==0) return -1;
			int result;
			int div;
			int mod;
			do
				{
				result=CompareRichString(UserString,richStringList[index]);
				if (result==0)
					{
					result=CompareFontIndexes(UserString,richStringList[index]);
					if (result>0)
						{
						minIndex=index;
						if (index==0) ++index;	
						else
							{
							// Half the open gap. A remainder with a zero quotient still moves one
							// step.
							div=Math.DivRem(maxIndex-minIndex,2,out mod);
							index+=div;
							if (div==0 && mod!=0) index++;
							}
						}
					else if (result<0)
						{
						maxIndex=index;
						if (index==0) --index;
						else
							{
							div=Math.DivRem(maxIndex-minIndex,2,out mod);
							index-=div;
							if (div==0 && mod!=0) index--;
							}
						}
					else return stringList.Values[index];
					}
				else if (result>0)
					{
					minIndex=index;
					if (index==0) ++index;	
					else
						{
						div=Math.DivRem(maxIndex-minIndex,2,out mod);
						index+=div;
						if (div==0 && mod!=0) index++;
						}
					}
				else
					{
					maxIndex=index;
					if (index==0) --index;
					else
						{
						div=Math.DivRem(maxIndex-minIndex,2,out mod);
						index-=div;
						if (div==0 && mod!=0) index--;
						}
					}
				}
			while (maxIndex-minIndex!=1);
			return -1;
			}
		/// <summary>
		/// Compare the text of 2 rich strings.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		private int CompareRichString(RichTextString x, RichTextString y)
			{
			// Compares the runs' text pairwise. On a tie the string with fewer runs sorts first.
			int min;
			if (x.Count<=y.Count) min=x.Count;
			else min=y.Count;
			for (int i=0;i<min;i++)
				{
				int result=string.Compare(x.RichString[i]._RichString,y.RichString[i]._RichString);
				if (result!=0) return result;
				}
			if (x.Count<y.Count) return -1;
			if (x.Count>y.Count) return 1;
			return 0;
			}
		private int CompareFontIndexes(RichTextString x, RichTextString y)
			{
			int min;
			if (x.Count<=y.Count) min=x.Count;
			else min=y.Count;
			for (int i=0;i<min;i++)
				{
				if (x.RichString[i].IndFont>y.RichString[i].IndFont) return 1;
				if (x.RichString[i].IndFont<y.RichString[i].IndFont) return -1;
				}
			if (x.Count<y.Count) return -1;
			if (x.Count>y.Count) return 1;
			return 0;
			}
		}
	}
