/*
 * Forms a weighted tree of possible grid results. An item holds one match modifier. A group holds
 * nested results and stores the sum of their weights. A section is the root list. GetRandom makes
 * a weighted pick at the top level and, while the pick is a group, repeats the pick inside that
 * group until it reaches an item.
 */
using System.Collections.Generic;

public abstract class AbstractGridResult : IDestroyable
{
    /// <summary>
    /// Relative weight of this entry among its siblings; a group's own Weight is separate from its
    /// children's TotalWeight.
    /// </summary>
    public readonly float Weight;
    
    public abstract void Destroy();
    
    public AbstractGridResult(float weight)
    {
        Weight = weight;
    }
}

public class GridResultGroup : AbstractGridResult
{
    public readonly float TotalWeight;
    public readonly List<AbstractGridResult> ResultGroup;
    
    public GridResultGroup(float aWeight, List<AbstractGridResult> aResultGroup) : base(aWeight)
    {
        ResultGroup = aResultGroup;
        
        // Summed once at construction, so later changes to the list are not reflected in
        // TotalWeight.
        TotalWeight = 0f;
        int lPossibilitiesCount = aResultGroup.Count;
        for (int i = 0; i < lPossibilitiesCount; i++)
        {
            AbstractGridResult lAbstracGridResult = aResultGroup[i];
            TotalWeight += lAbstracGridResult.Weight;
        }
    }
    
    public override void Destroy()
    {
        ResultGroup.Clear();
    }
}

public class GridResultItem : AbstractGridResult
{
    public readonly AbstractMatchModifier MatchModifier;
    
    public GridResultItem(float aWeight, AbstractMatchModifier aMatchModifier) : base(aWeight) 
    {
        MatchModifier = aMatchModifier;
    }
    
    public override void Destroy()
    {
    }
}

public class GridResultSection : IDestroyable
{
    private float mTotalWeight;
    private List<AbstractGridResult> mPossibleGridResultList = new List<AbstractGridResult>();

    public void Destroy()
    {
        foreach (AbstractGridResult possibleResult in mPossibleGridResultList)
        {
            possibleResult.Destroy();
        }

        mPossibleGridResultList.Clear();
    }

    public void AddPossibility(AbstractGridResult aGridResultItem)
    {
        // The running total is what GetRandom scales its random value by at the top level.
        mTotalWeight += aGridResultItem.Weight;
        mPossibleGridResultList.Add(aGridResultItem);
    }
    
    public GridResultItem GetRandom()
    {
        AbstractGridResult lResult = null;
    
        float lSectionWeight = mTotalWeight;
        List<AbstractGridResult> lGridResultList = mPossibleGridResultList;
        
        while (true)
        {
            float lCurrentWeight = 0f;
            // Scales a random value in [0, 1) to the level's total weight. With weights 1 and 3
            // and a random value of 0.5, the target is 2. The running sum reaches 1, which is not
            // above 2, then 4, which is, so the second entry is picked.
            float lRandomValue = (float)CentralizedRandom.NextDouble()*lSectionWeight;
            
            int lPossibilityListCount = lGridResultList.Count;
            for (int i = 0; i < lPossibilityListCount; i++)
            {
                AbstractGridResult lPossibility = lGridResultList[i];
                
                lCurrentWeight += lPossibility.Weight;
                // The comparison is strict, so an entry of weight zero is never picked.
                if(lCurrentWeight > lRandomValue)
                {
                    lResult = lPossibility;
                    break;
                }
            }
            
            GridResultGroup lGridResultGroup = lResult as GridResultGroup;
            // An item, or no pick at all (an empty list), ends the descent.
            if(lGridResultGroup == null) break;
            
            lSectionWeight = lGridResultGroup.TotalWeight;
            lGridResultList = lGridResultGroup.ResultGroup;
        }
        
        // Gives null when nothing was picked.
        return lResult as GridResultItem;
    }
}
