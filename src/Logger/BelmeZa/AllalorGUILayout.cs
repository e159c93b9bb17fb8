using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// GUILayout groups as scopes: each Begin* is ended when its section is disposed,
    /// so a "using" block lays out its content inside the group.
    /// </summary>
    public static class AllalorGUILayout
    {
        public static VerticalSection Vertical()
        {
            GUILayout.BeginVertical();
            return new VerticalSection();
        }

        public static HorizontalSection Horizontal()
        {
            GUILayout.BeginHorizontal();
            return new HorizontalSection();
        }

        public static HorizontalSection Horizontal(GUIStyle aStyle)
        {
            GUILayout.BeginHorizontal(aStyle);
            return new HorizontalSection();
        }

        public static ScrollViewSection ScrollView(ref Vector2 aScrollPosition, params GUILayoutOption[] aOptions)
        {
            aScrollPosition = GUILayout.BeginScrollView(aScrollPosition, aOptions);
            return new ScrollViewSection();
        }

        public static ScrollViewSection ScrollView(ref Vector2 aScrollPosition, GUIStyle aStyle, params GUILayoutOption[] aOptions)
        {
            aScrollPosition = GUILayout.BeginScrollView(aScrollPosition, aStyle, aOptions);
            return new ScrollViewSection();
        }

        /// <summary>
        /// Draws the content with this background color, then puts the previous one back.
        /// </summary>
        public static BackgroundColorSection BackgroundColor(Color aColor)
        {
            BackgroundColorSection lSection = new BackgroundColorSection(GUI.backgroundColor);
            GUI.backgroundColor = aColor;
            return lSection;
        }

        /// <summary>
        /// The width the text takes in this style.
        /// </summary>
        public static GUILayoutOption Resize(GUIStyle aStyle, string aText)
        {
            return GUILayout.Width(aStyle.CalcSize(new GUIContent(aText)).x);
        }
    }

    public sealed class VerticalSection : IDisposable
    {
        public void Dispose()
        {
            GUILayout.EndVertical();
        }
    }

    public sealed class HorizontalSection : IDisposable
    {
        public void Dispose()
        {
            GUILayout.EndHorizontal();
        }
    }

    public sealed class ScrollViewSection : IDisposable
    {
        public void Dispose()
        {
            GUILayout.EndScrollView();
        }
    }

    public sealed class BackgroundColorSection : IDisposable
    {
        private readonly Color m_PreviousColor;

        public BackgroundColorSection(Color aPreviousColor)
        {
            m_PreviousColor = aPreviousColor;
        }

        public void Dispose()
        {
            GUI.backgroundColor = m_PreviousColor;
        }
    }
}
