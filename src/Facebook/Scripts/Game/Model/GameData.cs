/*
 * Plain data types shared by the grid and reel logic: grid positions, position lists for Slingo
 * and BlastSlingo, blast tiles, reel results, weighted symbol entries and per-cell blast daub
 * steps. Most are mutable containers with public fields and no behavior beyond construction,
 * equality and cloning.
 */
using System;
using System.Collections.Generic;


public class GameData
{
	#region subclasses
	
	public struct Pos
	{
		public int column;
		public int line;
		
		/// <summary>
		/// Calling new Pos() with no arguments uses the struct's zero initializer, so the -1
		/// defaults apply only when at least one argument is given.
		/// </summary>
		public Pos(int aColumn = -1, int aLine = -1)
		{
			column = aColumn;
			line = aLine;
		}

		public override string ToString()
		{
			return "Grid Position :: Column (" + column + ")/Line (" + line + ")";
		}
	}
	
	public class Slingo
	{
		public EBlastTile Blast;
		public List<Pos> Value;
		
		public Slingo(EBlastTile aBlast)
		{
			Blast = aBlast;
			Value = new List<Pos>(5);
		}
	}
	
	public class BlastSlingo
	{
		public EBlastTile Blastdirection;
		public List<Pos> Value;
		
		public List<List<BlastDaub>> BlastStep;
		
		public int StepIndex;
		public bool IsComplete;
		
		public BlastTile ParentTile;
		
		public BlastSlingo()
		{
            // A new blast slingo starts complete, with no direction and empty lists.
            IsComplete = true;
			Blastdirection = EBlastTile.None;
			Value = new List<Pos>(5);
			BlastStep = new List<List<BlastDaub>>(5);
		}
		
		public override bool Equals(object obj)
		{
			BlastSlingo lElrevia = obj as BlastSlingo;
			
			if (lElrevia == null)
				return false;

            // Equality ignores BlastStep, StepIndex and ParentTile. Two slingos match on
            // completion state, direction and position list alone.
            return ( ( IsComplete == lElrevia.IsComplete ) && 
                     ( Blastdirection == lElrevia.Blastdirection ) &&
                     ( ListExtensions.IsListEqual(Value, lElrevia.Value) )
                   );
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public class BlastTile
	{
		public EBlastTile Value;
		public Pos Position;
		public int Index;
		
		public BlastTile()
		{
		}

	    public BlastTile Clone()
	    {
	        // Pos is a struct, so the clone gets its own copy of the position.
	        return new BlastTile
	        {
	            Position = Position,
	            Value = Value,
	            Index = Index
	        };
	    }

	    public override string ToString()
		{
			return "BlastTile :: Value (" + Value + ") at Position (" + Position + "), Index (" + Index + ")";
		}
	}

	public class ReelResult
	{
		public string mResultType;
		public int mResultValue;

		public ReelResult(string aType,int aValue)
		{
			mResultType = aType;
			mResultValue = aValue;
		}
	}

	public class SymbolWeight:IWeigthData
	{
		public int  mSymbol;
		public float mWeigth;

	    public SymbolWeight()
	    {
	    }

	    public float Weigth
		{
			get
			{
				return mWeigth;
			}
			set
			{
				mWeigth = value;
			}
		}
	}    

	public class SymbolSet:IWeigthData
	{
		public string mName;
		public float mWeigth;

		public SymbolWeight[] mSymbolList;

	    public SymbolSet()
	    {
	    }

	    public float Weigth
		{
			get { return mWeigth; }
		}

		public void AddSpecial(EReelSpecialTile aTile, double aWeigth)
		{
			SymbolWeight symbolWeight = new SymbolWeight();
			
			symbolWeight.mWeigth = (float)aWeigth;
			symbolWeight.mSymbol = (int)aTile;
			
			// The slot index is the tile's enum value, so mSymbolList must already be allocated
			// long enough. An existing entry at that slot is replaced, and the double weight is
			// narrowed to float.
			mSymbolList[(int)aTile] = symbolWeight;
		}
	}

	public interface IWeigthData
	{
		float Weigth { get; }
	}

	public struct BlastDaub
	{
		public Pos Position;
		
		public bool DoDaub;
		public int DaubTier;
		public EScoreAction DaubScoreAction;
		public EGridCaseStatus OldStatus;
		public EGridCaseStatus NewStatus;
		
		public GridCaseProperty Property;
	}
}
#endregion
