using System;
using System.Text;
using Object = System.Object;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Render methods used by ConsolePlus to construct the rendering of a ConsolePlusEvent.
    /// </summary>
    public static class ConsolePlusRendering
    {
        #region log4net ext.

        /// <summary>
        /// Render the message content.
        /// </summary>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderLaidOutMessage(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append(aLogEvt.LaidOutMessage);
        }

        /// <summary>
        /// Render the time since game startup.
        /// </summary>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderTimeStamp_ms(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // Output is the number then "ms " with a trailing space, e.g. 1234 gives "1234ms ", so
            // the next renderer can append directly.
            aOutput.Append(aLogEvt.TimeStamp_ms).Append("ms ");
        }

        /// <summary>
        /// Render the thread name between square brackets.
        /// </summary>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderThreadName(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // A null ThreadName still yields "[] ", because StringBuilder.Append(string) appends
            // nothing for null.
            aOutput.Append("[").Append(aLogEvt.ThreadName).Append("] ");
        }

        /// <summary>
        /// Render the logging level's string representation.
        /// </summary>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderLevel(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append(aLogEvt.LevelDisplayName).Append(" ");
        }

        /// <summary>
        /// Render the name of the logger (by default, it is the type).
        /// </summary>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderLoggerName(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append(aLogEvt.LoggerName).Append(" ");
        }

        /// <summary>
        /// Render the class and method names and/or the filename and line number.
        /// </summary>
        /// <remarks>
        /// The format is in the form of: "[in MyNamespace.MyClassName.MyMethodName() (MyFileName.cs:42)] ".
        /// </remarks>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderLocationInfo(StringBuilder aOutput, ConsolePlusEvent aLogEvt,
            bool aShowClassAndMethodNames = true, bool aShowFileNameAndLineNumber = true)
        {
            // With both flags false nothing is written, not even the brackets or the trailing
            // space.
            if (aShowClassAndMethodNames || aShowFileNameAndLineNumber)
            {
                aOutput.Append("[in ");
                if (aShowClassAndMethodNames)
                {
                    RenderClassAndMethodNames(aOutput, aLogEvt);
                    if (aShowFileNameAndLineNumber)
                    {
                        // The separating space is written only when both parts are shown, so a
                        // single part has no stray space inside the brackets.
                        aOutput.Append(" ");
                    }
                }
                if (aShowFileNameAndLineNumber)
                {
                    aOutput.Append("(");
                    RenderFileNameAndLineNumber(aOutput, aLogEvt);
                    aOutput.Append(")");
                }
                aOutput.Append("] ");
            }
        }

        /// <summary>
        /// Unlike RenderLocationInfo this writes no "[in ...]" wrapper and no trailing space;
        /// RenderStackFrames supplies the line break and tab before each frame.
        /// </summary>
        public static void RenderStackFrameItem(StringBuilder aOutput,
            StackFrameItem aStackFrameItem, bool aShowClassAndMethodNames = true, bool aShowFileNameAndLineNumber = true)
        {
            if (aShowClassAndMethodNames)
            {
                RenderClassAndMethodNames(aOutput, aStackFrameItem);
                if (aShowFileNameAndLineNumber)
                {
                    aOutput.Append(" ");
                }
            }
            if (aShowFileNameAndLineNumber)
            {
                aOutput.Append("(");
                RenderFileNameAndLineNumber(aOutput, aStackFrameItem);
                aOutput.Append(")");
            }
        }

        /// <summary>
        /// Render the class and method names in the forms: "NamespaceName.ClassName.MethodName()".
        /// </summary>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderClassAndMethodNames(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // LocationInformation must be set; a null value throws NullReferenceException here and
            // in every renderer that reads it.
            aOutput.Append(aLogEvt.LocationInformation.ClassName)
                .Append(".")
                .Append(aLogEvt.LocationInformation.MethodName)
                .Append("()");
        }

        /// <summary>
        /// Unlike the event overload, this appends no "()" after the method name.
        /// </summary>
        public static void RenderClassAndMethodNames(StringBuilder aOutput,
            StackFrameItem aStackFrameItem)
        {
            aOutput.Append(aStackFrameItem.ClassName)
                .Append(".")
                .Append(aStackFrameItem.MethodName);
        }

        /// <summary>
        /// Render the filename in its full path, and the line number in the form "Assets/Scripts/MyScript.cs:42".
        /// </summary>
        /// <remarks>
        /// Producing the filename and line number information can be very slow.
        /// If you want to benefit from this layout exporter, make sure the debug symbols "C# .pdb" are embedded by Unity
        /// in the Assembly-CSharp.dll assembly.
        /// This is achieved by deactivating "C# .mdb" creation in "monodevelop" preferences.
        /// </remarks>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderFileNameAndLineNumber(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // Example output: "Assets/Scripts/MyScript.cs:42".
            aOutput.Append(aLogEvt.LocationInformation.FileName)
                .Append(":")
                .Append(aLogEvt.LocationInformation.LineNumber);
        }

        public static void RenderFileNameAndLineNumber(StringBuilder aOutput, StackFrameItem aStackFrameItem)
        {
            aOutput.Append(aStackFrameItem.FileName)
                .Append(":")
                .Append(aStackFrameItem.LineNumber);
        }

        /// <summary>
        /// Render the message.
        /// </summary>
        /// <param name="aOutput"></param>
        /// <param name="aLogEvt"></param>
        public static void RenderMessage(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // The message always starts on a new line, so after cropping the header and the
            // message become separate display lines.
            aOutput.AppendLine().Append(aLogEvt.RenderedMessage);
        }

        public static void RenderStackFrames(StringBuilder aOutput, ConsolePlusEvent aLogEvt,
                    bool aShowClassAndMethodNames = true, bool aShowFileNameAndLineNumber = true)
        {
            // StackFrames must not be null; an empty array appends nothing.
            var stackFrames = aLogEvt.LocationInformation.StackFrames;

            for (var i = 0; i < stackFrames.Length; ++i)
            {
                // Each frame goes on its own line, indented by one tab.
                aOutput.AppendLine().Append("\t");
                RenderStackFrameItem(aOutput, stackFrames[i], aShowClassAndMethodNames, aShowFileNameAndLineNumber);
            }
        }

        /// <summary>
        /// Like the other header renderers, the field gets a label prefix and a trailing space so
        /// renderers can be chained.
        /// </summary>
        public static void RenderDomain(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append("Domain: ").Append(aLogEvt.Domain).Append(" ");
        }

        public static void RenderUserName(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append("UserName: ").Append(aLogEvt.UserName).Append(" ");
        }

        public static void RenderIdentity(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append("Identity: ").Append(aLogEvt.Identity).Append(" ");
        }
        #endregion log4net ext.
    }
}
