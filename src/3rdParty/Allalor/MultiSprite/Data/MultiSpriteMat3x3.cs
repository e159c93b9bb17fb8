namespace BelmeZa
{
    /// <summary>
    /// 3x3 affine matrix of the multi sprite, in the layout of MultiSprite's float[9]:
    /// [0,1] = x axis, [3,4] = y axis, [6,7] = translation, [2,5,8] = 0,0,1.
    /// </summary>
    public class MultiSpriteMat3x3
    {
        private float[] m_Values = new float[9];

        /// <summary>
        /// A new identity matrix.
        /// </summary>
        public static MultiSpriteMat3x3 Identity
        {
            get
            {
                MultiSpriteMat3x3 lIdentity = new MultiSpriteMat3x3();
                lIdentity[0] = 1.0f;
                lIdentity[4] = 1.0f;
                lIdentity[8] = 1.0f;
                return lIdentity;
            }
        }

        public float this[int aIndex]
        {
            get { return m_Values[aIndex]; }
            set { m_Values[aIndex] = value; }
        }

        /// <summary>
        /// aLeft * aRight: aRight is applied first.
        /// </summary>
        public static MultiSpriteMat3x3 Multiply(MultiSpriteMat3x3 aLeft, MultiSpriteMat3x3 aRight)
        {
            MultiSpriteMat3x3 lResult = new MultiSpriteMat3x3();
            for (int lColumn = 0; lColumn < 3; lColumn++)
            {
                for (int lRow = 0; lRow < 3; lRow++)
                {
                    float lSum = 0.0f;
                    for (int k = 0; k < 3; k++)
                    {
                        lSum += aLeft[k * 3 + lRow] * aRight[lColumn * 3 + k];
                    }
                    lResult[lColumn * 3 + lRow] = lSum;
                }
            }
            return lResult;
        }
    }
}
