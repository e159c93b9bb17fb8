/*
 * Draws an immediate-mode cheat panel that lists cheat entries grouped by category. SetContent
 * groups the entries, sorts the category names and orders each group with method cheats before
 * property cheats. While shown, OnGUI draws a Close button every frame, plus a scroll view with a
 * header per category followed by one row per entry. A row either shows a key combination or draws
 * editors for the entry's values, with an OK button that invokes its setter. The edited values are
 * written back into the entry after each draw so they persist across frames. Sizes are defined in
 * inches and scaled by the screen DPI.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using Linq = System.Linq.Enumerable;
using System;

namespace BelmeZa
{
    public class DisplayOnGui : MonoBehaviour, IDisplayCheat
    {

        /// <summary>
        /// Reference DPI for turning pixel sizes into inches. For example, 30 / 96 = 0.3125 inch,
        /// which becomes 60 pixels at a screen DPI of 192.
        /// </summary>
        private static readonly float DPI_REF = 96;
        private static readonly Vector2 BUTTON_PHYSICAL_SIZE = new Vector2(30 / DPI_REF, 20 / DPI_REF);
        private static readonly Vector2 DEFAULT_INPUT_AREA_SIZE = new Vector2(200 / DPI_REF, 20 / DPI_REF);
        private static readonly float CHECKBOX_PHYSICAL_SIZE = 20 / DPI_REF;
        private static readonly Vector2 SLIDER_PHYSICAL_SIZE = new Vector2(DEFAULT_INPUT_AREA_SIZE.x, 15 / DPI_REF);
        private static readonly Vector2 SLIDER_THUMB_PHYSICAL_SIZE = new Vector2(15 / DPI_REF, 15 / DPI_REF);

        private Vector2 m_Scroll = Vector2.zero;
        /// <summary>
        /// Taken from the screen size when the component is created, for example 1728 by 918 on a
        /// 1920 by 1080 screen. Later resolution changes are not picked up.
        /// </summary>
        private Rect m_ClientAreaRect = new Rect(0, 0, Screen.width * 0.9f, Screen.height * 0.85f);
        private readonly List<string> m_Category = new List<string>();
        private readonly Dictionary<string, List<AbstractCheatManager.MethodCheat>> m_CatMethods = new Dictionary<string, List<AbstractCheatManager.MethodCheat>>();

        private bool m_ScreenShow;
        /// <summary>
        /// The styles are static and built on the first draw, so every instance shares them and
        /// they keep the DPI that held at that moment.
        /// </summary>
        private static GUIStyle DefaultLabelStyle;
        private static GUIStyle HeaderLabelStyle;
        private static GUIStyle MethodLabelStyle;
        private static GUIStyle MethodButtonStyle;
        private static GUIStyle CloseButtonStyle;
        private static GUIStyle CheckBoxStyle;
        private static GUIStyle SliderStyle;
        private static GUIStyle SliderThumbStyle;
        private static GUIStyle TextFieldStyle;

        /// <summary>
        /// Adds to the existing groups rather than replacing them. A category appears once in
        /// m_Category however many entries share it.
        /// </summary>
        public void SetContent(List<AbstractCheatManager.MethodCheat> aMethods)
        {
            string Category = string.Empty;
            foreach (AbstractCheatManager.MethodCheat method in aMethods)
            {
                Category = method.m_Cheat.Category;
                if (!m_Category.Contains(Category)) { m_Category.Add(Category); }
                if (!m_CatMethods.ContainsKey(Category)) { m_CatMethods.Add(Category, new List<AbstractCheatManager.MethodCheat>()); }
                m_CatMethods[Category].Add(method);
            }
            m_Category.Sort();
            foreach (List<AbstractCheatManager.MethodCheat> methods in m_CatMethods.Values)
            {
                // Only the split between method and property cheats is ordered. List.Sort is not
                // stable, so the order within each kind may change.
                methods.Sort(CompareMethod);
            }
        }


        public void HideContent()
        {
            m_ScreenShow = false;
        }

        public void ShowContent()
        {
            m_ScreenShow = true;
        }

        public void OnGUI()
        {
            if (!m_ScreenShow) { return; }
            // Cheap after the first frame, since each style is built only while it is still null.
            InitGUIStyles();

            if (GUILayout.Button("Close", CloseButtonStyle))
            {
                // Closing goes through the cheat manager's HideCheats rather than calling
                // HideContent directly.
                MonoSingleton<AbstractCheatManager>.Instance.HideCheats();
            }
            using (ScrollViewSection lScrollView = AllalorGUILayout.ScrollView(ref m_Scroll, GUI.skin.box, GUILayout.Width(m_ClientAreaRect.width), GUILayout.Height(m_ClientAreaRect.height)))
            {
                using (VerticalSection lVertSection = AllalorGUILayout.Vertical())
                {
                    foreach (string lCategory in m_Category)
                    {
                        using (HorizontalSection lHorizontalSubSection = AllalorGUILayout.Horizontal(GUI.skin.box))
                        {
                            GUILayout.FlexibleSpace();
                            GUILayout.Label(lCategory, AllalorGUILayout.Resize(HeaderLabelStyle, lCategory));
                            GUILayout.FlexibleSpace();
                        }
                        // Entries are looked up by category name, and a category without a group
                        // draws only its header.
                        MethodsContentDisplay(lCategory, m_CatMethods);
                    }
                }
            }
        }

        private void InitGUIStyles()
        {
            if (DefaultLabelStyle == null)
            {
                // 12 / 96 * dpi keeps 12-pixel text at 96 DPI; at 144 DPI the font size becomes
                // 18. A DPI of 0 yields a size of 0.
                DefaultLabelStyle = new GUIStyle(GUI.skin.label)
                {
                    fontSize = (int)(12 / DPI_REF * Screen.dpi),
                };
            }
            if (HeaderLabelStyle == null)
            {
                HeaderLabelStyle = new GUIStyle(DefaultLabelStyle)
                {
                    normal = new GUIStyleState()
                    {
                        textColor = Color.gray,
                    },
                };
            }
            if (MethodLabelStyle == null)
            {
                MethodLabelStyle = new GUIStyle(DefaultLabelStyle);
            }
            if (MethodButtonStyle == null)
            {
                MethodButtonStyle = new GUIStyle(GUI.skin.button)
                {
                    fontSize = (int)(12 / DPI_REF * Screen.dpi),
                    fixedHeight = BUTTON_PHYSICAL_SIZE.y * Screen.dpi,
                    padding = new RectOffset(5, 5, 5, 5),
                };
            }
            if (CloseButtonStyle == null)
            {
                CloseButtonStyle = new GUIStyle(MethodButtonStyle);
            }
            if (CheckBoxStyle == null)
            {
                // A fixed square CHECKBOX_PHYSICAL_SIZE inches wide, with border and overflow
                // zeroed and image-only content.
                CheckBoxStyle = new GUIStyle(GUI.skin.toggle)
                {
                    border = new RectOffset(0, 0, 0, 0),
                    overflow = new RectOffset(0, 0, 0, 0),
                    imagePosition = ImagePosition.ImageOnly,
                    padding = new RectOffset((int)(CHECKBOX_PHYSICAL_SIZE * Screen.dpi), 0, (int)(CHECKBOX_PHYSICAL_SIZE * Screen.dpi), 0),
                    fixedWidth = CHECKBOX_PHYSICAL_SIZE * Screen.dpi,
                    fixedHeight = CHECKBOX_PHYSICAL_SIZE * Screen.dpi,
                };
            }
            if (SliderStyle == null)
            {
                SliderStyle = new GUIStyle(GUI.skin.horizontalSlider)
                {
                    fixedWidth = SLIDER_PHYSICAL_SIZE.x * Screen.dpi,
                    fixedHeight = SLIDER_PHYSICAL_SIZE.y * Screen.dpi,
                };
            }
            if (SliderThumbStyle == null)
            {
                SliderThumbStyle = new GUIStyle(GUI.skin.horizontalSliderThumb)
                {
                    fixedWidth = SLIDER_THUMB_PHYSICAL_SIZE.x * Screen.dpi,
                    fixedHeight = SLIDER_THUMB_PHYSICAL_SIZE.y * Screen.dpi,
                };
            }
            if (TextFieldStyle == null)
            {
                TextFieldStyle = new GUIStyle(GUI.skin.textField)
                {
                    fontSize = (int)(12 / DPI_REF * Screen.dpi),
                    fixedWidth = DEFAULT_INPUT_AREA_SIZE.x * Screen.dpi,
                    fixedHeight = DEFAULT_INPUT_AREA_SIZE.y * Screen.dpi,
                };
            }

        }

        public void OnGUICheatContent()
        {

        }

        /// <summary>
        /// Draws each entry in turn and writes the element back with the values its row returned,
        /// so the next frame starts from those values.
        /// </summary>
        private void MethodsContentDisplay(string aCategory, Dictionary<string, List<AbstractCheatManager.MethodCheat>> aMethods)
        {
            if (!aMethods.ContainsKey(aCategory))
            {
                return;
            }
            List<AbstractCheatManager.MethodCheat> lMethodsValues = aMethods[aCategory];
            for (int f = 0; f < lMethodsValues.Count; f++)
            {
                AbstractCheatManager.MethodCheat lMethod = lMethodsValues[f];
                lMethod.m_ParameterValue = MethodDisplay(lMethod);
                lMethodsValues[f] = lMethod;
            }
        }

        private object[] MethodDisplay(AbstractCheatManager.MethodCheat aMethodCheat)
        {
            using (HorizontalSection lMethodSection = AllalorGUILayout.Horizontal())
            {
                // Only an exact CheatKeyCodeAttribute counts; a derived attribute type takes the
                // button path.
                if (aMethodCheat.m_Cheat.GetType() == typeof(CheatKeyCodeAttribute))
                {
                    MethodKeyCodeCallback(aMethodCheat);
                    // Returning null clears the entry's stored values, which key-code rows do not
                    // use.
                    return null;
                }
                else
                {
                    return MethodButtonCallback(aMethodCheat);
                }
            }
        }

        /// <summary>
        /// Shows the title and the combination as first key + second key + the cheat's own key,
        /// using the two keys held by the cheat manager.
        /// </summary>
        private void MethodKeyCodeCallback(AbstractCheatManager.MethodCheat aMethodCheat)
        {
            GUILayout.Label(aMethodCheat.m_Cheat.Title, AllalorGUILayout.Resize(HeaderLabelStyle, aMethodCheat.m_Cheat.Title));
            GUILayout.FlexibleSpace();
            StringBuilder lKey = new StringBuilder();
            lKey.Append(MonoSingleton<AbstractCheatManager>.Instance.m_FirstKey);
            lKey.Append(" + ");
            lKey.Append(MonoSingleton<AbstractCheatManager>.Instance.m_SecondKey);
            lKey.Append(" + ");
            lKey.Append(((CheatKeyCodeAttribute)aMethodCheat.m_Cheat).Key);
            GUILayout.Box(lKey.ToString(), AllalorGUILayout.Resize(HeaderLabelStyle, lKey.ToString()));
        }

        /// <summary>
        /// Returns the values after editing, and these become the entry's stored values.
        /// </summary>
        private object[] MethodButtonCallback(AbstractCheatManager.MethodCheat aMethodCheat)
        {
            GUILayout.Label(aMethodCheat.m_Cheat.Title, AllalorGUILayout.Resize(MethodLabelStyle, aMethodCheat.m_Cheat.Title));
            GUILayout.FlexibleSpace();

            ParameterInfo[] lparametersInfo = aMethodCheat.IsPropertyCheat ? null : aMethodCheat.m_Set.GetParameters();

            object[] lParametervalue = aMethodCheat.m_ParameterValue;
            // A property cheat gets a single value, read from the static getter the first time its
            // row is drawn. After that the row shows the edited value, not a fresh read.
            if (aMethodCheat.IsPropertyCheat && lParametervalue == null)
            {
                lParametervalue = new object[1];
                lParametervalue[0] = aMethodCheat.m_Get.Invoke(null, null);
            }

            // A method cheat reuses its stored array, which must already hold one slot per
            // parameter of the setter.
            if (lparametersInfo != null && lparametersInfo.Length > 0 && !aMethodCheat.IsPropertyCheat)
            {
                using (VerticalSection lParameterSection = AllalorGUILayout.Vertical())
                {
                    for (int f = 0; f < lparametersInfo.Length; ++f)
                    {
                        lParametervalue[f] = DisplayParam(aMethodCheat, lParametervalue[f], lparametersInfo[f].ParameterType);
                    }
                }
            }
            else if (aMethodCheat.IsPropertyCheat)
            {
                // just display getter
                lParametervalue[0] = DisplayParam(aMethodCheat, lParametervalue[0], aMethodCheat.m_Get.ReturnType);
            }
            // Nothing is invoked until OK is pressed; the setter is then called with a null target
            // and the array as its arguments.
            if (GUILayout.Button("OK", AllalorGUILayout.Resize(MethodButtonStyle, "OK")))
            {
                aMethodCheat.m_Set.Invoke(null, lParametervalue);
            }
            return lParametervalue;
        }


        /// <summary>
        /// Picks an editor from the type: a toggle for bool, the integer editor for short, int or
        /// long, the float editor for float, and a text field for string. Any other type draws
        /// nothing, and its value passes through unchanged.
        /// </summary>
        private static object DisplayParam(AbstractCheatManager.MethodCheat aMethodCheat, object aResValue, System.Type aType)
        {
            object result = aResValue;
            result = Convert.ChangeType(result, typeof(object));
            if (aType == typeof(bool))
            {
                result = DisplayBool(aMethodCheat, result);
            }
            else if (aType == typeof(short) || aType == typeof(int) || aType == typeof(long))
            {
                // Integers are edited as int and converted back to the declared type. A long
                // outside the int range makes Convert.ToInt32 throw OverflowException.
                result = DisplayInt(aMethodCheat, result == null ? null : (object)Convert.ToInt32(result));
                result = Convert.ChangeType(result, aType);
            }
            else if (aType == typeof(float))
            {
                result = DisplayFloat(aMethodCheat, result);
            }
            else if (aType == typeof(string))
            {
                result = DisplayString(aMethodCheat, result);
            }
            result = Convert.ChangeType(result, typeof(object));
            return result;
        }

        private static object DisplayBool(AbstractCheatManager.MethodCheat aMethodCheat, object aParam)
        {
            // A null value starts unchecked.
            object result = aParam ?? (object)false;
            return GUILayout.Toggle((bool)result, string.Empty, CheckBoxStyle);
        }

        private static object DisplayInt(AbstractCheatManager.MethodCheat aMethodCheat, object aParam)
        {
            object result = aParam;

            // Only an exact CheatSliderAttribute gives a slider. The float slider result is
            // truncated to int, for example 3.7 becomes 3.
            if (aMethodCheat.m_Cheat.GetType() == typeof(CheatSliderAttribute))
            {
                CheatSliderAttribute lSlider = (CheatSliderAttribute)aMethodCheat.m_Cheat;
                if (result == null)
                {
                    result = (int)lSlider.DefaultValue;
                }
                result = (int)GUILayout.HorizontalSlider((int)result, lSlider.MinSlider, lSlider.MaxSlider, SliderStyle, SliderThumbStyle, GUILayout.Width(DEFAULT_INPUT_AREA_SIZE.x * Screen.dpi));
            }
            else
            {
                if (result == null)
                {
                    result = 0;
                }
                // The field is rebuilt from the last valid number every frame, so text that fails
                // to parse is dropped. With 12 stored, typing 12a keeps 12, and the field shows 12
                // again; clearing the field behaves the same way.
                string lResString = GUILayout.TextField(result.ToString(), TextFieldStyle);
                int lResInt = 0;
                if (int.TryParse(lResString, out lResInt))
                {
                    result = lResInt;
                }
            }
            return result;
        }

        private static object DisplayFloat(AbstractCheatManager.MethodCheat aMethodCheat, object aParam)
        {
            object result = aParam;

            if ((aMethodCheat.m_Cheat).GetType() == typeof(CheatSliderAttribute))
            {
                CheatSliderAttribute lSlider = (CheatSliderAttribute)aMethodCheat.m_Cheat;
                if (result == null)
                {
                    result = lSlider.DefaultValue;
                }
                // Unlike the integer path, the slider result is kept without truncation.
                result = GUILayout.HorizontalSlider((float)result, lSlider.MinSlider, lSlider.MaxSlider, SliderStyle, SliderThumbStyle, GUILayout.Width(DEFAULT_INPUT_AREA_SIZE.x * Screen.dpi));
            }
            else
            {
                if (result == null)
                {
                    result = 0.0f;
                }
                string lResString = GUILayout.TextField(result.ToString(), TextFieldStyle);
                float lResFloat = 0.0f;
                // Parsing follows the current culture's number format, and text that fails to
                // parse keeps the previous value.
                if (float.TryParse(lResString, out lResFloat))
                {
                    result = lResFloat;
                }
            }
            return result;
        }

        private static object DisplayString(AbstractCheatManager.MethodCheat aMethodCheat, object aParam)
        {
            // A null value starts as an empty string.
            object result = aParam ?? string.Empty;
            return GUILayout.TextField(result.ToString(), TextFieldStyle);
        }

        /// <summary>
        /// Places method cheats before property cheats and treats every other pair as equal.
        /// </summary>
        private static int CompareMethod(AbstractCheatManager.MethodCheat x, AbstractCheatManager.MethodCheat y)
        {
            if (x.IsPropertyCheat && !y.IsPropertyCheat)
            {
                return 1;
            }
            else if (!x.IsPropertyCheat && y.IsPropertyCheat)
            {
                return -1;
            }
            return 0;
        }
    }
}
