/*
 * Keeps log text within 12288 characters, either by splitting it into marked chunks or by
 * truncating it. CropAndLog passes each piece to the given log action with the same context
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    public class LogMessageUtils
    {
        public const UInt16 mMaxLengthMessage = 12288;

        public static List<String> Crop( String aStr )
        {
            // Only a capacity hint: 30000 characters gives 2, yet three chunks are added.
            int lNumOfChunks = aStr.Length / mMaxLengthMessage;
            var lConverted = new List<String>( lNumOfChunks );

            if ( aStr.Length <= mMaxLengthMessage )
                lConverted.Add( aStr );
            else
                for ( int lCount = 0; lCount < aStr.Length; lCount += mMaxLengthMessage )
                {
                    // The end index is inclusive. For 30000 characters the chunks run 0–12287,
                    // 12288–24575 and 24576–29999, and each notice reports that range.
                    int lEndIndex = Mathf.Min( lCount + mMaxLengthMessage - 1, aStr.Length - 1 );
                    lConverted.Add( string.Format( "{0}\nThis message was too long and was cropped from {1:N0} to {2:N0} characters.", aStr.Substring(lCount, lEndIndex - lCount + 1), lCount, lEndIndex ) );
                }

            return lConverted;
        }

        public static String CropString( String aStr, int aMaxLength = LogMessageUtils.mMaxLengthMessage )
        {
            if ( String.IsNullOrEmpty( aStr ) )
                return String.Empty;

            // Max(0, …) turns a negative aMaxLength into an empty result instead of a Substring
            // exception.
            return aStr.Substring( 0, Mathf.Max( 0, Mathf.Min( aMaxLength, aStr.Length ) ) );
        }

        public static void CropAndLog( string aStr, Action<object, UnityEngine.Object> aLogAction, UnityEngine.Object aParam = null )
        {
            // Short text skips Crop, so it is logged without the cropping notice.
            if ( aStr.Length <= LogMessageUtils.mMaxLengthMessage )
            {
                aLogAction( aStr, aParam );
                return;
            }

            var lCroppedList = Crop( aStr );
            foreach( String lString in lCroppedList )
            {
                aLogAction( lString, aParam );
            }
        }
    }
}
