/*
 * Uses reflection to find static methods and properties tagged with CheatAttribute in the
 * assemblies a subclass returns from Assemblies, and sorts them into a cheat list and a validation
 * list. Entries with unsupported types are dropped, keyboard shortcuts are bound, and each
 * validation is linked to the cheat with the same category and title. Update polls those shortcuts
 * every frame, and ShowCheats opens a screen that lists the cheats whose validation currently
 * passes. The search runs at most once, and its warnings go through the logger that Init assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using ObreVik;
using ObreVik.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;
using MethodInfoExtensions = ObreVik.Reflection.MethodInfoExtensions;

namespace BelmeZa
{
	/**
	  * This class is the parent class of all cheat manager you create .
	  * You can separate manager by folder or by type cheats into a separate manager
	  */
	public abstract class AbstractCheatManager : MonoSingleton<AbstractCheatManager>
	{
		/// <summary>
		/// Prefab instantiated by ShowCheatsScreen; it needs a component implementing
		/// IDisplayCheat, or the list is never handed over.
		/// </summary>
		public GameObject m_Screen;
		/// <summary>
		/// Both modifier keys must be held for any shortcut to fire; setting either one to None
		/// turns all shortcuts off.
		/// </summary>
		public KeyCode m_FirstKey = KeyCode.LeftShift;
		public KeyCode m_SecondKey = KeyCode.A;

		/// <summary>
		/// When true, Start runs the search early so shortcuts work before the cheat screen is
		/// first opened.
		/// </summary>
		public bool m_ShortCutOnStart;

		protected AbstractCheatManager ()
		{
		}

		protected static ILogger MyDebug
		{
			get { return m_Debug; }
			set { m_Debug = value; }
		}

		protected bool CheatsSearched
		{
			get { return m_CheatsSearched; }
			set { m_CheatsSearched = value; }
		}

		private bool m_CheatsSearched;
		private readonly List<MethodCheat> m_CheatsMethodAttributs = new List<MethodCheat> ();
		private readonly List<MethodCheat> m_CheatsMethodValidation = new List<MethodCheat> ();
		/// <summary>
		/// Holds only zero-parameter methods whose CheatKeyCodeAttribute names a key other than
		/// None, so CheckKeyInput can call them with no arguments.
		/// </summary>
		private readonly Dictionary<KeyCode, MethodCheat> m_KeyMethods = new Dictionary<KeyCode, MethodCheat> ();
		/// <summary>
		/// Latch for the last shortcut fired, so a held key does not trigger its cheat again.
		/// </summary>
		private KeyCode m_KeyPressed;

		protected abstract List<Assembly> Assemblies { get; }

		/// <summary>
		/// Built fresh on each read, so validations are evaluated when the screen opens rather than
		/// when the search ran.
		/// </summary>
		protected List<MethodCheat> MethodsDisplay
		{
			get 
			{
				return FilterMethodDisplay (m_CheatsMethodAttributs);
			}
		}

		public bool InitShortCut
		{ 
			set
			{
				m_ShortCutOnStart = value;
				if (m_ShortCutOnStart) 
				{
					// Passing !m_CheatsSearched runs the reflection search only the first time;
					// later calls just store the flag.
					FetchCheatsProject (!m_CheatsSearched);
				}
			}
		}

		protected override void Init()
		{
			MyDebug = new LoggerUnity();
		}

		protected virtual void Start()
		{
			InitShortCut = m_ShortCutOnStart;
		}

		protected virtual void Update ()
		{
			CheckKeyInput ();
		}
		
		private void CheckKeyInput()
		{
			if (m_KeyMethods.Count <= 0 || m_FirstKey == KeyCode.None || m_SecondKey == KeyCode.None)
				return;

			foreach (KeyCode key in m_KeyMethods.Keys) 
			{
				// Clears the latch when a different registered key is held or the latched key is
				// released, which re-arms the shortcuts.
				if ((m_KeyPressed != key && Input.GetKey(key)) || (m_KeyPressed == key && !Input.GetKey(key)))
				{
					m_KeyPressed = KeyCode.None;
				}

				if (m_KeyPressed == KeyCode.None && Input.GetKey(m_FirstKey) && Input.GetKey(m_SecondKey) && Input.GetKeyDown(key))
				{
					m_KeyPressed = key;
					// Shortcut targets are static, so the instance argument is null; a validation
					// returning false blocks the cheat.
					if (m_KeyMethods[key].m_Validation == null || (bool) m_KeyMethods [key].m_Validation.Invoke(null, null)) 
					{
						m_KeyMethods [key].m_Set.Invoke (null, null);
					}
				}
			}
		}

		public virtual void ShowCheats()
		{
			FetchCheatsProject (!CheatsSearched);
			ShowCheatsScreen ();
		}

		protected virtual void ShowCheatsScreen()
		{
			// Only one screen instance exists at a time; calling this again while it is open does
			// nothing and does not refresh the list.
			if (m_Screen != null && m_ScreenInstantiate == null) 
			{
				m_ScreenInstantiate = (GameObject) Instantiate (m_Screen);
				m_Display = (IDisplayCheat) m_ScreenInstantiate.GetComponent(typeof(IDisplayCheat));

				if (m_Display != null) {
					m_Display.SetContent (MethodsDisplay);
					m_Display.ShowContent ();
				} else {
					MyDebug.Error ("Add a script that implements IDisplayCheat on your screen");
				}
			}
		}

		protected IDisplayCheat m_Display;
		protected GameObject m_ScreenInstantiate;

		public virtual void HideCheats()
		{
			if (m_Display != null) {
				m_Display.HideContent ();
				m_Display = null;
				Destroy (m_ScreenInstantiate);
			}
		}

		/// <summary>
		/// Warns about disabled shortcuts but still searches, so the cheat screen keeps working
		/// without them.
		/// </summary>
		protected void FetchCheatsProject(bool aSearchAttribut)
		{
			if (m_FirstKey == KeyCode.None || m_SecondKey == KeyCode.None) 
			{
				m_Debug.Warn ("[CheatManager] Short cut is disable because first and second key define on cheatManager prefab should set with a value different of NONE");
			}

			// get categories and title in script (use reflection) this stript needn't obligatory have a gameobject
			if (aSearchAttribut) 
			{
				GetAttributes (Assemblies, m_CheatsMethodAttributs, m_CheatsMethodValidation);
				// Validity checks run before linking, so validations attach only to cheats that
				// survived, and key bindings are made during the method check.
				CheckPropertiesValidity (m_CheatsMethodAttributs);
				CheckMethodsValidity (m_CheatsMethodAttributs, m_KeyMethods);
				LinkMethodValidation (m_CheatsMethodAttributs, m_CheatsMethodValidation);
				CheatsSearched = true;
			}
		}

		private void LinkMethodValidation(List<MethodCheat> aCheatsMethod , List<MethodCheat> aCheatsMethodValidation)
		{
			foreach( MethodCheat curValidation in aCheatsMethodValidation)
			{
				// search corresponding MethodCheck to add validation methode
				int index = aCheatsMethod.FindIndex( x => curValidation.m_Cheat.Category == x.m_Cheat.Category &&  curValidation.m_Cheat.Title == x.m_Cheat.Title );

                Debug.Log("NUMBER VALIDTION ADDDD");
				if( index >= 0 ) 
				{
					// A validation property is used through its getter, and a validation method is
					// stored in m_Set, so the right MethodInfo is picked here.
					aCheatsMethod[index].AddValidation( ( curValidation.IsPropertyCheat)?curValidation.m_Get:curValidation.m_Set );
					Debug.Log("NUMBER VALIDTION ADDDD");
				}
			}
			// Validations that matched no cheat are discarded here.
			aCheatsMethodValidation.Clear ();
		}
		private static void GetAttributes(List<Assembly> aAssemblies, List<MethodCheat> aCheatsMethod, List<MethodCheat> aCheatsMethodValidation)
		{
			// Only the cheat list is cleared here; the validation list is emptied at the end of
			// LinkMethodValidation.
			aCheatsMethod.Clear ();
			foreach (Assembly currentAssembly in aAssemblies.AsEnumerable())
			{
				ReflectionUtil.IterateTypes(currentAssembly, (aTypeAssembly, aType, aLoaderException) =>
					{
						if (aType != null)
						{
							GetProperties(aType, aCheatsMethod, aCheatsMethodValidation);
							GetMethodes(aType, aCheatsMethod, aCheatsMethodValidation);
						}
						else
						{
							// A null type comes with a loader exception when the type could not be
							// loaded; it is skipped with a warning and the search goes on.
							if (aLoaderException != null)
							{
								MyDebug.Warn(string.Concat(
									"Assembly : ", aTypeAssembly.FullName,
									" can't include a type in search of cheat attributs. Error: ", aLoaderException.Message));
							}
						}
					}
				);
			}
		}

		private static void GetProperties(Type aType, List<MethodCheat> aCheatsMethod, List<MethodCheat> aCheatsMethodValidation)
		{
			PropertyInfo[] currentPropertyInfos = aType.GetStaticProperties();

			foreach (PropertyInfo currentPropertyInfo in currentPropertyInfos)
			{
				CheatAttribute[] logAttributs = MethodInfoExtensions.GetCustomAttributes<CheatAttribute>(currentPropertyInfo, true);

				// AllowMultiple lets one property carry several attributes, and each one becomes
				// its own entry.
				foreach (CheatAttribute logAttribut in logAttributs)
				{
					if (!logAttribut.Validation)
					{
						// Cheat properties are read for display and written when applied, so both
						// accessors are required.
						if (currentPropertyInfo.GetGetMethod() == null || currentPropertyInfo.GetSetMethod() == null)
						{
							m_Debug.Warn (string.Format ("Property [ {0} ] invalid for cheat, you must define get and set method.", currentPropertyInfo.Name) );
						}
						else
						{
							aCheatsMethod.Add( new MethodCheat(logAttribut, currentPropertyInfo) );
						}
					}
					else if(currentPropertyInfo.PropertyType != typeof(bool) || currentPropertyInfo.GetGetMethod() == null) 
					{
						m_Debug.Warn (string.Format ("Property [ {0} ] can't have argument isValidation -> true, only methode can be use for validate an attribut.", currentPropertyInfo.Name));
					} 
					else 
					{
						aCheatsMethodValidation.Add( new MethodCheat(logAttribut, currentPropertyInfo) );
					}
				}
			}
		}

		private static void GetMethodes(Type aType, List<MethodCheat> aCheatsMethod, List<MethodCheat> aCheatsMethodValidation)
		{
			MethodInfo[] currentMethodInfos = aType.GetStaticMethods();

			foreach (MethodInfo currentMethodInfo in currentMethodInfos)
			{
				CheatAttribute[] logAttributs = MethodInfoExtensions.GetCustomAttributes<CheatAttribute>(currentMethodInfo, true);

				foreach (CheatAttribute logAttribut in logAttributs) 
				{				
					if (!logAttribut.Validation) 
					{
						aCheatsMethod.Add (new MethodCheat (logAttribut, currentMethodInfo));
					}
					else if(currentMethodInfo.ReturnType == typeof(bool) && currentMethodInfo.GetParameters().Length == 0 )
					{
						aCheatsMethodValidation.Add( new MethodCheat(logAttribut, currentMethodInfo) );
					}
					else 
					{
						m_Debug.Warn (string.Format ("Method validation [ {0} ] must return a boolen and not contain param.", currentMethodInfo.Name));
					}

				}
			}
		}

		private void CheckPropertiesValidity(List<MethodCheat> aProperties)
		{
			List<MethodCheat> invalidProperties = aProperties;
			
			// Walks backwards so that RemoveAt does not shift the elements still to be visited;
			// invalidProperties is the same list as aProperties.
			for (int index = aProperties.Count - 1; index >= 0; index--) 
			{
				MethodCheat cheat = aProperties[index];
				
				if (cheat.IsPropertyCheat && (!PropertyCheatValidity (cheat)))
				{
					invalidProperties.RemoveAt (index);
				}
			}
		}
		
		protected virtual bool PropertyCheatValidity(MethodCheat aPropertyCheat)
		{
			MethodInfo propertyCheatMethodInfo = aPropertyCheat.m_Get;
			// The getter's return type must match an entry of m_TypesSupported exactly, so a
			// double or an enum property is rejected.
			if (!ParameterIsTypeOf (propertyCheatMethodInfo.ReturnType))
			{
				MyDebug.Warn (string.Concat (propertyCheatMethodInfo.Name, " has type invalid ", propertyCheatMethodInfo.ReturnType, ", int, float or string can be supported"));
				
				return false;
			}

			return true;
		}

		private List<MethodCheat> FilterMethodDisplay(List<MethodCheat> aMethodCheat)
		{
			List<MethodCheat> filterMethod = new List<MethodCheat> (aMethodCheat.Count);

			foreach(MethodCheat curMethod in aMethodCheat)
			{
				if (curMethod.m_Validation == null || (bool) curMethod.m_Validation.Invoke(null, null) ) 
				{
					// The copy is passed the same m_ParameterValue array, so values the display
					// writes into it also reach the stored cheat.
					filterMethod.Add( new MethodCheat(curMethod.m_Cheat, curMethod.m_Set, curMethod.m_Get, curMethod.m_ParameterValue, curMethod.m_Validation) );
				}
			}
			return filterMethod;
		}

		private void CheckMethodsValidity(List<MethodCheat> aMethods, Dictionary<KeyCode,MethodCheat> aKeysMethod)
		{
			List<MethodCheat> invalidMethods = aMethods;
			
			// Goes backwards for the same reason as CheckPropertiesValidity; properties are
			// skipped because they were checked earlier.
			for (int index = aMethods.Count - 1; index >= 0; index--) 
			{
				MethodCheat cheat = aMethods [index];
				
				if (cheat.IsPropertyCheat) 
				{
					continue; // skip here!
				}
				
				if (!ParamMethodCheatValidity (cheat))
				{
					invalidMethods.RemoveAt (index);
					continue;
				}

				CheatKeyCodeAttribute logAttribut = aMethods [index].m_Cheat as CheatKeyCodeAttribute;
				
				if (logAttribut != null)
				{
					KeyCode key = logAttribut.Key;

					// A key attribute on a method that takes parameters is kept as a screen cheat
					// but gets no shortcut.
					if (key != KeyCode.None && cheat.m_Set.GetParameters().Length == 0)
					{
						// Because the walk runs backwards, the later entry in the list keeps the
						// key. Example: A at index 2 and B at index 5 both use F1; B is visited
						// first and bound, then A is removed.
						if (aKeysMethod.ContainsKey(key))
						{
							MyDebug.Warn (key + " already use for another cheat. " + cheat.m_Set.Name + " is removed from cheat, assigned another KEYCode ");
							invalidMethods.RemoveAt (index);
						}
						else
						{
							aKeysMethod.Add(key, aMethods[index]);
						}
					}
				}
			}
		}
		
		protected virtual bool ParamMethodCheatValidity(MethodCheat aMethodCheat)
		{
			MethodInfo cheatMethodInfo = aMethodCheat.m_Set;
			ParameterInfo[] parameters = cheatMethodInfo.GetParameters();
			
			// Rejects methods with more than four parameters or any parameter whose type is
			// outside m_TypesSupported.
			if (parameters.Length > 4 || !ValidationParameter(parameters)) 
			{
				StringBuilder message = new StringBuilder();
				
				message.Append(cheatMethodInfo.Name);
				message.Append(" has invalid parameter.");
				
				for (int index = 0; index < m_TypesSupported.Count; index++) 
				{
					message.Append(m_TypesSupported[index]);
					message.Append(", ");
				}
				
				message.Append("can be supported. Maximum of four parameters.");
				
				MyDebug.Warn(message.ToString());
				
				return false;
			}
			
			return true;
		}
		protected virtual bool ValidationParameter(ParameterInfo[] aParameters) 
		{
			bool valid = true;
			
			// An empty array passes, so methods with no parameters are valid.
			foreach (ParameterInfo parameter in aParameters) 
			{
				if(!ParameterIsTypeOf(parameter.ParameterType)) 
				{
					return false;
				}
			}
			
			return valid;
		}

		/// <summary>
		/// Compared by exact Type equality in ParameterIsTypeOf; nullable or derived types do not
		/// match.
		/// </summary>
		protected readonly static List<Type> m_TypesSupported = new List<Type>(new Type[]{
			typeof(short), typeof(ushort),
			typeof(int), typeof(uint),
			typeof(long), typeof(ulong),
			typeof(float),
			typeof(string), typeof(bool)
		});
		
		protected virtual bool ParameterIsTypeOf(Type aType)
		{
			bool isSupportedParameter = false;
			
			foreach (Type supportedType in m_TypesSupported)
			{
				if (supportedType == aType)
				{
					return true;
				}
			}
			
			return isSupportedParameter;
		}

		protected static ILogger m_Debug = null;
 
		/// <summary>
		/// Describes one cheat: the attribute, the method or property setter to call, the property
		/// getter if any, an optional validation, and the argument values the display fills in.
		/// </summary>
		public class MethodCheat 
		{
			public MethodCheat(CheatAttribute aCheat, MethodInfo aMethod, MethodInfo aMethodValidation = null)
			{
				m_Cheat = aCheat;
				int parameterLength = aMethod.GetParameters().Length;
				// One null slot for each method parameter; the display stores the chosen arguments
				// here before m_Set is invoked.
				m_ParameterValue = new object[parameterLength];
				
				for (int index = 0; index < parameterLength; index++)
				{
					m_ParameterValue[index] = null;
				}
				
				m_Set = aMethod;
				m_Get = null;
				m_Validation = aMethodValidation;
			}
			
			public MethodCheat(CheatAttribute aCheat, PropertyInfo aProperty, MethodInfo aMethodValidation = null)
			{
				m_Cheat = aCheat;
				// One slot for the value passed to the property setter.
				m_ParameterValue = new object[1] { null };
				
				// For a validation property this setter may be null, because only the bool getter
				// is required.
				m_Set = aProperty.GetSetMethod ();
				m_Get = aProperty.GetGetMethod ();
				m_Validation = aMethodValidation;
			}

			public MethodCheat(CheatAttribute aCheat, MethodInfo aSet, MethodInfo aGet, object[] aParameterValues, MethodInfo aMethodValidation = null)
			{
				m_Cheat = aCheat;
				m_ParameterValue = aParameterValues;
				m_Set = aSet;
				m_Get = aGet;
				m_Validation = aMethodValidation;
			}
			
			public CheatAttribute m_Cheat;
			public MethodInfo m_Set;
			public MethodInfo m_Get;
			public MethodInfo m_Validation;
			
			public object[] m_ParameterValue;
			
			/// <summary>
			/// A non-null getter marks an entry that came from a property; cheats from methods
			/// always leave it null.
			/// </summary>
			public bool IsPropertyCheat
			{
				get { return m_Get != null; }
			}

			public bool HasValidation
			{
				get { return m_Validation != null; }
			}

			/// <summary>
			/// Adds as validation delegate for this cheat method
			/// </summary>
			/// <param name="aMethodValidation">A method validation.</param>
			public void AddValidation( MethodInfo aMethodValidation )
			{
				// Replaces any earlier validation, so only one validation can be in effect per
				// cheat.
				m_Validation = aMethodValidation;
			}
		}

	}
}
