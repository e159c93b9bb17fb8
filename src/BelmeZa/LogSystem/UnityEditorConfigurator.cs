/*
 * Builds a log4net configuration from data that Unity serializes into this asset, and applies it
 * to the logger repository of this assembly. It also forwards messages from Unity's own log
 * callback into a log4net logger named Unity. Init picks the repository and calls Configure, which
 * collects log4net's internal diagnostic messages while InternalConfigure runs, then stores them
 * on the repository and marks it configured. InternalConfigure optionally resets the repository,
 * then applies the root entry, each logger entry, the renderer entries, a fixed renderer, the
 * top-level params and the threshold, in that order. Appenders are built only when a root, logger
 * or appender entry names them; FindAppenderByReference creates each one by reflection on first
 * request and caches it in m_AppenderBag for that pass.
 */
#region Using Statements

using ObreVik.Reflection;
using ObreVik.Text;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using log4net.ObjectRenderer;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using log4net.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using ILogger = log4net.Core.ILogger;
using SystemInfo = log4net.Util.SystemInfo;

#endregion

namespace BelmeZa
{
	using Logger = log4net.Repository.Hierarchy.Logger;
	/// <summary>
	/// Unity serializes the public m_ fields below, so one asset of this type carries the whole
	/// configuration. Each nested config class is plain serializable data that applies itself to a
	/// repository when given this configurator.
	/// </summary>
	[Serializable]
	public class UnityEditorConfigurator : ScriptableObject, ISerializationCallbackReceiver
	{

		#region Serialized Fields

		/// <summary>
		/// One appender definition, looked up by m_Name through FindAppenderByReference. When
		/// built, its parts are applied in this order: nested appender references, filters, layout,
		/// params, and activation last.
		/// </summary>
		[Serializable]
		public class AppenderConfig
		{

			#region Serialized Fields

			/// <summary>
			/// Filter entry made of a type name and params, turned into an IFilter that is added to
			/// the owning appender.
			/// </summary>
			[Serializable]
			public class FilterConfig
			{
			
				#region Serialized Fields

				/// <summary>
				/// Resolved through SystemInfo.GetTypeFromString with both flags true, so an
				/// unknown name throws inside the try in InstantiateFilter instead of returning
				/// null.
				/// </summary>
				public string m_Type;
				public List<Param> m_Params = new List<Param>();

				#endregion

				#region Public Methods

				/// <summary>
				/// Prepare a <see cref="IFilter"/> object using this log4net.config entry.
				/// </summary>
				/// <remarks>
				/// <para>
				/// Prepare a <see cref="IFilter"/> using this log4net.config entry.
				/// </para>
				/// </remarks>
				internal IFilter InstantiateFilter(UnityEditorConfigurator aConfigurator, ILoggerRepository aRepository)
				{
					IFilter retFilter = null;
					LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Loading Filter of Type [" + m_Type + "].");
					try
					{
						// The type needs a constructor Activator.CreateInstance can call without
						// arguments. An unknown type, a failed cast to IFilter, or an exception
						// from a param or from ActivateOptions all land in the catch, which logs
						// the error and leads to null.
						retFilter = (IFilter)Activator.CreateInstance(SystemInfo.GetTypeFromString(m_Type, true, true));
						foreach(Param param in m_Params)
						{
							// We at this stage do not have enough possibilities to resolve potentially configured object recursivelly
							// based on current semantics of the unity config file.
							param.SetOnTarget(retFilter, aRepository);
						}
						// Activation runs only after every param has been applied, so the filter
						// starts with its configured values.
						retFilter.ActivateOptions();
						LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Created Filter of type [" + m_Type + "].");
						return retFilter;
					}
					catch(System.Exception e)
					{
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Could not create Filter of type [" + m_Type + "]. Reported error follows.", e);
					}
					// Reached only after the catch has logged the failure.
					return null;
				}

				#endregion

			}

			/// <summary>
			/// Optional layout entry. It counts as present only when m_Type is non-empty.
			/// </summary>
			[Serializable]
			public class LayoutConfig
			{
			
				#region Serialized Fields

				public string m_Type;
				public List<Param> m_Params = new List<Param>();

				#endregion

				#region Public Methods

				public bool IsDefined()
				{
					// Null and empty strings both count as undefined, so an entry whose type was
					// left blank in the asset is skipped by InstantiateAppender.
					return !String.IsNullOrEmpty(m_Type);
				}

				/// <summary>
				/// Prepare a <see cref="ILayout"/> object using this log4net.config entry.
				/// </summary>
				/// <remarks>
				/// <para>
				/// Prepare a <see cref="ILayout"/> object using this log4net.config entry.
				/// </para>
				/// </remarks>
				internal ILayout InstantiateLayout(UnityEditorConfigurator aConfigurator, ILoggerRepository aRepository)
				{
					ILayout retLayout = null;
					LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Loading Layout of Type [" + m_Type + "].");
					try
					{
						// Same creation pattern as filters: any failure from type lookup through
						// params is caught below and gives null.
						retLayout = (ILayout) Activator.CreateInstance(SystemInfo.GetTypeFromString(m_Type, true, true));
						foreach (Param param in m_Params)
						{
							// We at this stage do not have enough possibilities to resolve potentially configured object recursivelly
							// based on current semantics of the unity config file.
							param.SetOnTarget(retLayout, aRepository);
						}
						// ILayout itself does not declare ActivateOptions, so activation happens
						// only for layouts that also implement IOptionHandler.
						IOptionHandler optHandler = retLayout as IOptionHandler;
						if (optHandler != null)
							optHandler.ActivateOptions();
						LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Created Layout of type [" + m_Type + "].");
						return retLayout;
					}
					catch (Exception e)
					{
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Could not create Layout of type [" + m_Type + "]. Reported error follows.", e);
					}
					return null;
				}

				#endregion

			}

			/// <summary>
			/// Name that root, logger and appender entries use in their m_AppenderRefs.
			/// FindAppenderByReference compares it with plain string equality and takes the first
			/// entry that matches.
			/// </summary>
			public string m_Name;
			public string m_Type;
			/// <summary>
			/// Names of other appenders to nest inside this one. They are attached only when the
			/// created type implements IAppenderAttachable.
			/// </summary>
			public List<string> m_AppenderRefs = new List<string>();
			public List<FilterConfig> m_Filters = new List<FilterConfig>();
			public LayoutConfig m_Layout = new LayoutConfig();
			public List<Param> m_Params = new List<Param>();

			#endregion

			#region Constants

			/// <summary>
			/// Member names looked up by reflection on the runtime appender type: a writeable
			/// Layout property, and a one-parameter method found through FindMethodInfo.
			/// </summary>
			private static readonly string LAYOUT_PROP_NAME = "Layout";
			private static readonly string ADDFILTER_METHOD_NAME = "AddFilter";

			#endregion

			#region Private Methods

			private void SetLayoutOnAppenderInstance(IAppender aAppenderIntf, ILayout aLayoutIntf)
			{
				object target = aAppenderIntf;
				Type targetType = target.GetType();
				// The property is searched on the concrete appender type, because IAppender itself
				// exposes no layout. If no writeable property exists, the layout is dropped with
				// an error.
				PropertyInfo layoutProp = targetType.GetInstanceProperty(LAYOUT_PROP_NAME, true);
				if (layoutProp != null && layoutProp.CanWrite)
				{
					// Found a suitable writeable property
					// Check if we can assign this property
					Type propType = layoutProp.PropertyType;
					// The property type must accept any ILayout, so it must be ILayout or a base
					// of it such as object. A property typed as a concrete layout class fails this
					// test even when the given layout is of that class.
					if (propType.IsAssignableFrom(typeof(ILayout)))
					{
						LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Setting Property [" + layoutProp.Name + "] to " + aLayoutIntf.GetType().Name + " value [" + aLayoutIntf + "].");
						try
						{
							// Exceptions thrown by the setter arrive wrapped in
							// TargetInvocationException, so the inner one is logged. Other
							// exceptions propagate to the catch in InstantiateAppender.
							layoutProp.SetValue(target, aLayoutIntf, null);
						}
						catch (TargetInvocationException ex)
						{
							LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to set Property [" + layoutProp.Name + "] on object [" + target + "] using value [" + aLayoutIntf + "].", ex.InnerException);
						}
					}
					else
					{
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Type of Property [" + layoutProp.Name + "] on object [" + target + "] is not assignable from [" + aLayoutIntf + "].");
					}
				}
				else
				{
					LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Cannot find writeable Property [" + LAYOUT_PROP_NAME + "] to set ILayout [" + aLayoutIntf + "] on object [" + target + "].");
				}
			}

			private void AddFilterToAppenderInstance(IAppender aAppenderIntf, IFilter aFilterIntf)
			{
				object target = aAppenderIntf;
				Type targetType = target.GetType();
				// FindMethodInfo only returns methods with exactly one parameter, so parameters[0]
				// below exists whenever a method is found.
				MethodInfo addFilterMethodInfo = FindMethodInfo(targetType, ADDFILTER_METHOD_NAME);
				if (addFilterMethodInfo != null)
				{
					// Found a suitable AddFilter method
					// Check if we can assign this property
					ParameterInfo[] parameters = addFilterMethodInfo.GetParameters();
					ParameterInfo param = parameters[0];
					Type propType = param.ParameterType;
					// As with the layout, the parameter must accept any IFilter, not just the
					// concrete filter class.
					if (propType.IsAssignableFrom(typeof(IFilter)))
					{
						LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Invoking [" + addFilterMethodInfo.Name + "(" + aFilterIntf + ")] on object [" + target + "].");
						try
						{
							// Invocation errors are logged and skipped, so one failing filter does
							// not stop the rest of the appender from being built.
							addFilterMethodInfo.Invoke(target, new object[] { aFilterIntf });
						}
						catch (TargetInvocationException ex)
						{
							LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to Invoke [" + addFilterMethodInfo.Name + "(" + aFilterIntf + ")] on object [" + target + "].", ex.InnerException);
						}
					}
					else
					{
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Type of parameter [" + param.Name + "] (" + propType + ") of method [" + addFilterMethodInfo.Name + "] is not assignable from [" + aFilterIntf + "] (" + typeof(IFilter) + ").");
					}
				}
				else
				{
					LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Cannot find suitable method [" + ADDFILTER_METHOD_NAME + "(" + typeof(IFilter).Name + ")] to set IFilter [" + aFilterIntf + "] on object [" + target + "].");
				}
			}

			/// <summary>
			/// Prepare a <see cref="IAppender"/> object using this log4net.config entry.
			/// </summary>
			/// <remarks>
			/// <para>
			/// Prepare a Appender using this log4net.config entry.
			/// </para>
			/// </remarks>
			internal IAppender InstantiateAppender(UnityEditorConfigurator aConfigurator, ILoggerRepository aRepository)
			{
				LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Loading Appender [" + m_Name + "] type: [" + m_Type + "].");
				try
				{
					// Everything from here to ActivateOptions sits in one try, including building
					// nested appenders. Any exception abandons this appender, and the caller
					// receives null.
					IAppender retAppender = (IAppender)Activator.CreateInstance(SystemInfo.GetTypeFromString(m_Type, true, true));
					retAppender.Name = m_Name;
					IAppenderAttachable appender_container = retAppender as IAppenderAttachable;
					if (appender_container != null)
					{
						// Each nested appender is resolved through the configurator, so it is
						// built and cached before this one finishes. References must not form a
						// cycle, because this appender is cached only after InstantiateAppender
						// returns.
						foreach(string appenderRef in m_AppenderRefs)
						{
							LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Attaching appender named [" + appenderRef + "] to appender named [" + m_Name + "].");
							IAppender referencedAppender = aConfigurator.FindAppenderByReference(appenderRef, aRepository);
							// An unresolved reference is skipped; FindAppenderByReference has
							// already logged why.
							if (referencedAppender != null)
							{
								appender_container.AddAppender(referencedAppender);
							}
						}
					}
					else
					{
						// References on an appender that cannot hold others are not fatal: each
						// one is reported, and the appender is still built.
						foreach(string appenderRef in m_AppenderRefs)
						{
							LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Requesting attachment of appender named [" + appenderRef + "] to appender named [" + m_Name + "] which does not implement " + typeof(IAppenderAttachable).FullName + ".");
						}
					}
					// Filters are added in list order, one AddFilter call per entry.
					foreach(FilterConfig filterConfig in m_Filters)
					{
						IFilter filter = filterConfig.InstantiateFilter(aConfigurator, aRepository);
						AddFilterToAppenderInstance(retAppender, filter);
					}
					// A null or blank layout entry leaves the appender with whatever layout its
					// constructor gave it.
					if (m_Layout != null && m_Layout.IsDefined())
					{
						ILayout layout = m_Layout.InstantiateLayout(aConfigurator, aRepository);
						SetLayoutOnAppenderInstance(retAppender, layout);
					}
					// Params come after filters and layout, so a param naming the same property as
					// the layout overrides it.
					foreach(Param param in m_Params)
					{
						// We at this stage do not have enough possibilities to resolve potentially configured object recursivelly
						// based on current semantics of the unity config file.
						param.SetOnTarget(retAppender, aRepository);
					}
					// Activation comes last, after every filter, layout and param is in place.
					IOptionHandler optHandler = retAppender as IOptionHandler;
					if (optHandler != null)
						optHandler.ActivateOptions();
					LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Created Appender [" + m_Name + "].");
					return retAppender;
				}
				catch (Exception oops)
				{
					// Logs the type name with the exception, then returns null.
					// FindAppenderByReference does not cache the null result.
					LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Could not create Appender [" + m_Name + "] of type [" + m_Type + "]. Reported error follows.",oops);
					return null;
				}
			}

			#endregion

		}

		/// <summary>
		/// Named logger entry. The Undefined defaults of m_Additivity and m_Level mean the logger's
		/// current setting is left untouched.
		/// </summary>
		[Serializable]
		public class LoggerConfig
		{
			public string m_Name;
			public TriStateBool m_Additivity = TriStateBool.Undefined;
			public List<string> m_AppenderRefs = new List<string>();
			public LevelValues m_Level = LevelValues.Undefined;
			public List<Param> m_Params = new List<Param>();

			#region Internal Methods

			/// <summary>
			/// Configures the specified repository using this <see cref="Logger"/> entry.
			/// </summary>
			/// <param name="aConfigurator">The configurator holding the appender definitions.</param>
			/// <param name="aRepository">The repository to configure.</param>
			/// <remarks>
			/// <para>
			/// Loads the logger definition from this entry.
			/// </para>
			/// </remarks>
			internal void Configure(UnityEditorConfigurator aConfigurator, ILoggerRepository aRepository)
			{
				LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Retrieving an instance of log4net.Repository.Logger for logger [" + m_Name + "].");
				// Asking for the same name again returns the same logger, so reconfiguring
				// replaces its appenders instead of creating a second logger.
				Logger log = aRepository.GetLogger(m_Name) as Logger;
				// Remove all existing appenders that were found because the order of appenders is important. endsure that they are added only once in the end
				lock (log)
				{
					// Additvity
					if (m_Additivity.IsDefined())
					{
						// Additivity changes only when the entry defines it; otherwise the logger
						// keeps its current additivity.
						LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Setting [" + log.Name + "] additivity to [" + m_Additivity + "].");
						log.Additivity = m_Additivity.ToBool();
					}
					// Remove all previously attached appenders
					// In this method we are configuring logger which could be already configured. For this reason we need to remove already attached
					// appenders here and re-attach the in next lines again.
					log.RemoveAllAppenders();
					// The fallback to All only feeds the debug message. The level is assigned only
					// when the entry defines one, so an undefined level keeps the logger's
					// existing level.
					LevelValues levelValue = m_Level.IsDefined() ? m_Level : LevelValues.All;
					Level level = levelValue.ToLevel();
					LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Logger [" + log.Name + "] Level string is [" + level.DisplayName + "].");
					// Only if we have the attribute defined in the config.
					if (m_Level.IsDefined())
						log.Level = level;
					// Appenders are re-attached in list order after all were removed, so the final
					// order follows the entry. An appender named by several loggers is the same
					// cached instance on each of them.
					foreach(string appenderRef in m_AppenderRefs)
					{
						IAppender appender = aConfigurator.FindAppenderByReference(appenderRef, aRepository);
						if (appender != null)
						{
							LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Adding appender named [" + appenderRef + "] to logger [" + log.Name + "].");
							log.AddAppender(appender);
						}
						else
						{
							LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Appender named [" + appenderRef + "] not found.");
						}
					}
					// Params are applied last, still under the lock, directly on the Logger
					// object.
					foreach(Param param in m_Params)
						param.SetOnTarget(log, aRepository);
				}
			}

			#endregion

		}

		/// <summary>
		/// One name/value setting applied by reflection. The target is a writeable property named
		/// m_Name or, failing that, a one-argument method named m_Name or Add plus m_Name. m_Type
		/// can name a more specific type for the value.
		/// </summary>
		[Serializable]
		public class Param
		{
			public string m_Name;
			public string m_Type;
			public string m_Value;

			#region Public Methods

			public bool IsDefined()
			{
				// A param with an empty name counts as absent. RootConfig relies on this to decide
				// whether the root entry has anything to apply.
				return !String.IsNullOrEmpty(m_Name);
			}

			#endregion

			#region Protected Methods

			/// <summary>
			/// Converts a string value to a target type.
			/// </summary>
			/// <param name="aType">The type of object to convert the string to.</param>
			/// <param name="aValue">The string value to use as the value.</param>
			/// <param name="aRepository">The repository used to look up level values.</param>
			/// <returns>
			/// The value of the property.
			/// </returns>
			/// <remarks>
			/// <para>
			/// Uses the type converters to convert the string value into the required
			/// target type.
			/// </para>
			/// </remarks>
			protected object ConvertStringTo(Type aType, string aValue, ILoggerRepository aRepository)
			{
				// Hack to work around the conversion of a Level to an ILogLevel
				if (typeof(Level) == aType)
				{
					// Level names are looked up in the hierarchy's LevelMap, so levels registered
					// there resolve as well. An unknown name yields null after this error, and
					// SetOnTarget then warns that the value could not be set.
					Hierarchy h = aRepository as Hierarchy;
					Level levelValue = h.LevelMap[aValue];
					if (levelValue == null)
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Unknown Level Specified [" + aValue + "].");
					return levelValue;
				}
				// Every other type goes through log4net's string conversion; a null result leads
				// to the same warning in SetOnTarget.
				return OptionConverter.ConvertStringTo(aType, aValue);
			}

			/// <summary>
			/// Creates an object of the configured type, or of the default type when none is configured.
			/// </summary>
			/// <param name="aDefaultTargetType">The type to create when no type is configured.</param>
			/// <param name="aTypeConstraint">The type the created object must be assignable or convertible to.</param>
			/// <returns>The created object, or null if it could not be created.</returns>
			protected object CreateParamObject(Type aDefaultTargetType, Type aTypeConstraint)
			{
				// Chooses the type: the configured m_Type if it is given, otherwise the default.
				// With neither, the param cannot be built.
				Type objectType = null;
				if (String.IsNullOrEmpty(m_Type))
				{
					if (aDefaultTargetType == null)
					{
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Object type not specified. Cannot create object of type [" + aTypeConstraint.FullName + "]. Missing Value or Type.");
						return null;
					}
					objectType = aDefaultTargetType;
				}
				else
				{
					try
					{
						objectType = SystemInfo.GetTypeFromString(m_Type, true, true);
					}
					catch (Exception e)
					{
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to find type [" + m_Type + "].", e);
						return null;
					}
				}
				bool requiresConversion = false;
				// If the type does not fit the constraint but OptionConverter knows a conversion,
				// the object is built as its own type and converted only after activation. Without
				// a conversion, nothing is created.
				if (aTypeConstraint != null && !aTypeConstraint.IsAssignableFrom(objectType))
				{
					if (OptionConverter.CanConvertTypeTo(objectType, aTypeConstraint))
					{
						requiresConversion = true;
					}
					else
					{
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Object type [" + objectType.FullName + "] is not assignable to type [" + aTypeConstraint.FullName + "]. There are no acceptable type conversions.");
						return null;
					}
				}
				object createdObject = null;
				try
				{
					// A constructor failure is only logged. createdObject stays null, the
					// activation step is skipped, and the null reaches the caller, which reports
					// the failed param.
					createdObject = Activator.CreateInstance(objectType);
				}
				catch (Exception e)
				{
					LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to construct object of type [" + objectType.FullName + "] Exception: " + e);
				}
				// Activation runs on the object as constructed, before any conversion to the
				// constraint type.
				IOptionHandler optHandler = createdObject as IOptionHandler;
				if (optHandler != null)
					optHandler.ActivateOptions();
				if (requiresConversion)
					return OptionConverter.ConvertTypeTo(createdObject, aTypeConstraint);
				return createdObject;
			}

			#endregion

			#region Private Methods

			private bool HasAttributesOrElements()
			{
				// Always false, so in SetOnTarget a string-typed param without a value is set to
				// the empty string instead of a created object.
				return false;
			}

			private static bool IsTypeConstructible(Type aType)
			{
				// Requires the class and abstract checks to pass and a non-private constructor
				// without arguments. For example, a class whose only parameterless constructor is
				// private gives false, so CreateParamObject then needs m_Type to know what to
				// build.
				if (aType.GetIsClass() && !aType.GetIsAbstract())
				{
					ConstructorInfo defaultConstructor = aType.GetConstructor(new Type[0]);
					if (defaultConstructor != null && !defaultConstructor.IsAbstract && !defaultConstructor.IsPrivate)
						return true;
				}
				return false;
			}

			#endregion

			#region Internal Methods

			/// <summary>
			/// Sets this parameter on the target object, either through a writeable property or through a matching method.
			/// </summary>
			/// <param name="aTarget">The object to set the parameter on.</param>
			/// <param name="aRepository">The repository used to convert level values.</param>
			internal void SetOnTarget(object aTarget, ILoggerRepository aRepository)
			{
				Type targetType = aTarget.GetType();
				Type propertyType = null;
				PropertyInfo propInfo = null;
				MethodInfo methInfo = null;
				// A writeable property wins. A missing or read-only property falls back to a
				// method. For example, m_Name "Appender" on a Logger can reach its one-argument
				// AddAppender through FindMethodInfo.
				propInfo = targetType.GetInstanceProperty(m_Name, true);
				if (propInfo != null && propInfo.CanWrite)
				{
					propertyType = propInfo.PropertyType;
				}
				else
				{
					// Cleared so that the setting step below takes the method path when the
					// property exists but has no setter.
					propInfo = null;
					methInfo = FindMethodInfo(targetType, m_Name);
					if (methInfo != null)
						propertyType = methInfo.GetParameters()[0].ParameterType;
				}
				if (propertyType == null)
				{
					LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Cannot find Property [" + m_Name + "] to set object on [" + aTarget + "].");
				}
				else if (m_Value != null)
				{
					// When m_Type is given and fits the property type, the string is parsed as
					// that subtype. When it does not fit but can be converted, the string is
					// parsed as the subtype and then converted to the property type, which
					// conversionType remembers.
					Type conversionType = null;
					if (!String.IsNullOrEmpty(m_Type))
					{
						try
						{
							Type subType = SystemInfo.GetTypeFromString(m_Type, true, true);
							LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Parameter [" + m_Name + "] specified subtype [" + subType.FullName + "].");
							if (!propertyType.IsAssignableFrom(subType))
							{
								if (OptionConverter.CanConvertTypeTo(subType, propertyType))
								{
									// Convert to the subtype first, then to the property type
									conversionType = propertyType;
									propertyType = subType;
								}
								else
								{
									// The subtype is ignored here, and the string is parsed as the
									// declared property type.
									LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: subtype [" + subType.FullName + "] set on [" + m_Name + "] is not a subclass of property type [" + propertyType.FullName + "] and there are no acceptable type conversions.");
								}
							}
							else
							{
								propertyType = subType;
							}
						}
						catch (Exception e)
						{
							// An unresolvable m_Type is logged and ignored, leaving the declared
							// property type in effect.
							LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to find type [" + m_Type + "] set on [" + m_Name + "].", e);
						}
					}
					// Example: for a property of type Level with m_Value "DEBUG" and no m_Type,
					// ConvertStringTo looks "DEBUG" up in the hierarchy's LevelMap, and the Level
					// found is passed to the setter.
					object convertedValue = ConvertStringTo(propertyType, m_Value, aRepository);
					if (convertedValue != null && conversionType != null)
					{
						LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Performing additional conversion of value from [" + convertedValue.GetType().Name + "] to [" + conversionType.Name + "].");
						convertedValue = OptionConverter.ConvertTypeTo(convertedValue, conversionType);
					}
					// Nothing is set when conversion yields null. The warning quotes the raw
					// string so the bad value can be found in the asset.
					if (convertedValue != null)
					{
						if (propInfo != null)
						{
							LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Setting Property [" + propInfo.Name + "] to " + convertedValue.GetType().Name + " value [" + convertedValue + "].");
							try
							{
								propInfo.SetValue(aTarget, convertedValue, null);
							}
							catch (TargetInvocationException ex)
							{
								LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to set parameter [" + propInfo.Name + "] on object [" + aTarget + "] using value [" + convertedValue + "].", ex.InnerException);
							}
						}
						else if (methInfo != null)
						{
							LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Setting Collection Property [" + methInfo.Name + "] to " + convertedValue.GetType().Name + " value [" + convertedValue + "].");
							try
							{
								methInfo.Invoke(aTarget, new object[] { convertedValue });
							}
							catch (TargetInvocationException ex)
							{
								LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to set parameter [" + m_Name + "] on object [" + aTarget + "] using value [" + convertedValue + "].", ex.InnerException);
							}
						}
					}
					else
					{
						LogLog.Warn(m_DeclaringType, "UnityEditorConfigurator: Unable to set property [" + m_Name + "] on object [" + aTarget + "] using value [" + m_Value + "] (with acceptable conversion types).");
					}
				}
				else
				{
					// Without a value, an object is created instead: an empty string for string
					// targets, otherwise an instance of m_Type or of the property type itself when
					// that type is constructible.
					object createdObject = null;
					if (propertyType == typeof(string) && !HasAttributesOrElements())
					{
						createdObject = String.Empty;
					}
					else
					{
						Type defaultObjectType = null;
						if (IsTypeConstructible(propertyType))
							defaultObjectType = propertyType;
						// Passing propertyType as the constraint means a configured m_Type must be
						// assignable to it, or convertible to it.
						createdObject = CreateParamObject(defaultObjectType, propertyType);
					}
					if (createdObject == null)
					{
						LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to create object to set param: " + m_Name + ".");
					}
					else if (propInfo != null)
					{
						LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Setting Property [" + propInfo.Name + "] to object [" + createdObject + "].");
						try
						{
							propInfo.SetValue(aTarget, createdObject, null);
						}
						catch (TargetInvocationException ex)
						{
							LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to set parameter [" + propInfo.Name + "] on object [" + aTarget + "] using value [" + createdObject + "].", ex.InnerException);
						}
					}
					else if (methInfo != null)
					{
						LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Setting Collection Property [" + methInfo.Name + "] to object [" + createdObject + "].");
						try
						{
							methInfo.Invoke(aTarget, new object[] { createdObject });
						}
						catch (TargetInvocationException ex)
						{
							LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Failed to set parameter [" + methInfo.Name + "] on object [" + aTarget + "] using value [" + createdObject + "].", ex.InnerException);
						}
					}
				}
			}

			#endregion

		}

		/// <summary>
		/// Maps a class to an IObjectRenderer in the hierarchy's RendererMap, so logged objects of
		/// that class are formatted by the renderer.
		/// </summary>
		[Serializable]
		public class RendererConfig
		{
			public string m_RenderedClass;
			public string m_RenderingClass;

			#region Internal Methods

			/// <summary>
			/// Configures the specified repository using this renderer entry.
			/// </summary>
			/// <param name="aConfigurator">The configurator holding this entry.</param>
			/// <param name="aRepository">The repository to configure.</param>
			/// <remarks>
			/// <para>
			/// Loads the renderer definition from this entry.
			/// </para>
			/// </remarks>
			internal void Configure(UnityEditorConfigurator aConfigurator, ILoggerRepository aRepository)
			{
				LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Rendering class [" + m_RenderingClass + "], Rendered class [" + m_RenderedClass + "].");
				// Instantiation failure is reported here, and the class lookup below still runs in
				// its own try.
				IObjectRenderer renderer = (IObjectRenderer)OptionConverter.InstantiateByClassName(m_RenderingClass, typeof(IObjectRenderer), null);
				if (renderer == null)
				{
					LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Could not instantiate renderer [" + m_RenderingClass + "].");
				}
				try
				{
					Hierarchy h = aRepository as Hierarchy;
					// The rendered class name must resolve. If it does not, GetTypeFromString
					// throws, and the catch logs the name instead of stopping the whole
					// configuration.
					h.RendererMap.Put(SystemInfo.GetTypeFromString(m_RenderedClass, true, true), renderer);
				}
				catch (Exception e)
				{
					LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Could not find class [" + m_RenderedClass + "].", e);
				}
			}

			#endregion

		}

		/// <summary>
		/// Root logger entry. Unlike LoggerConfig, it has no name or additivity, and
		/// InternalConfigure applies it only when IsDefined finds something set.
		/// </summary>
		[Serializable]
		public class RootConfig
		{

			public List<string> m_AppenderRefs = new List<string>();
			public LevelValues m_Level = LevelValues.Undefined;
			public List<Param> m_Params = new List<Param>();

			#region Private Methods

			private bool SomeAppendersAreReferenced()
			{
				bool retIsDefined = false;
				foreach(string appenderRef in m_AppenderRefs)
				{
					// Any non-empty name counts. For example, refs ["", "Console"] give true,
					// while an empty list or a list of only empty strings gives false.
					retIsDefined = retIsDefined || !String.IsNullOrEmpty(appenderRef);
				}
				return retIsDefined;
			}

			private bool SomeParamsAreDefined()
			{
				bool retIsDefined = false;
				foreach(Param param in m_Params)
				{
					retIsDefined = retIsDefined || param.IsDefined();
				}
				return retIsDefined;
			}

			#endregion

			#region Public Methods

			public bool IsDefined()
			{
				// An entry left entirely blank in the asset leaves the root logger untouched,
				// including its appenders.
				return m_Level.IsDefined() || SomeAppendersAreReferenced() || SomeParamsAreDefined();
			}

			#endregion

			#region Internal Methods

			/// <summary>
			/// Configures the root logger of the specified repository using this entry.
			/// </summary>
			/// <param name="aConfigurator">The configurator holding the appender definitions.</param>
			/// <param name="aRepository">The repository to configure.</param>
			/// <remarks>
			/// <para>
			/// Loads the root logger definition from this entry.
			/// </para>
			/// </remarks>
			internal void Configure(UnityEditorConfigurator aConfigurator, ILoggerRepository aRepository)
			{
				// The root logger comes from the Hierarchy directly, because it cannot be fetched
				// by name like other loggers. rootName is used only in messages.
				Logger root = (aRepository as Hierarchy).Root;
				string rootName = "root";
				// Remove all existing appenders that were found because the order of appenders is important. endsure that they are added only once in the end
				lock (root)
				{
					// All root appenders are removed first, so the final set and order come only
					// from m_AppenderRefs.
					root.RemoveAllAppenders();
					LevelValues levelValue = m_Level.IsDefined() ? m_Level : LevelValues.All;
					Level level = levelValue.ToLevel();
					LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Logger [" + rootName + "] Level string is [" + level.DisplayName + "].");
					// Only if we have the attribute defined in the config.
					if (m_Level.IsDefined())
						root.Level = level;
					// Unlike LoggerConfig, params are set on the root before its appenders are
					// attached.
					foreach(Param param in m_Params)
						param.SetOnTarget(root, aRepository);
					foreach(string appenderRef in m_AppenderRefs)
					{
						IAppender appender = aConfigurator.FindAppenderByReference(appenderRef, aRepository);
						if (appender != null)
						{
							LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Adding appender named [" + appenderRef + "] to logger [" + rootName + "].");
							root.AddAppender(appender);
						}
						else
						{
							LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Appender named [" + appenderRef + "] not found.");
						}
					}
					// Activation runs only if the root logger's type implements IOptionHandler.
					IOptionHandler root_container = root as IOptionHandler;
					if (root_container != null)
						root_container.ActivateOptions();
				}
			}

			#endregion

		}

		/// <summary>
		/// Top-level settings. Each Undefined value makes InternalConfigure either leave the
		/// repository setting alone or use a default, which is Merge for the update mode.
		/// </summary>
		public TriStateBool m_Debug = TriStateBool.Undefined;
		public ConfigUpdateMode m_Update = ConfigUpdateMode.Undefined;
		public LevelValues m_Threshold = LevelValues.Undefined;
		public RootConfig m_Root = new RootConfig();
		/// <summary>
		/// Appender definitions are built only when some entry names them. An entry that nothing
		/// references is never instantiated.
		/// </summary>
		public List<AppenderConfig> m_Appenders = new List<AppenderConfig>();
		public List<LoggerConfig> m_Loggers = new List<LoggerConfig>();
		public List<Param> m_Params = new List<Param>();
		public List<RendererConfig> m_Renderers = new List<RendererConfig>();

		#endregion

		#region Constants

		/// <summary>
		/// Passed to every LogLog call as the source type of internal diagnostic messages.
		/// </summary>
		private static readonly Type m_DeclaringType = typeof(UnityEditorConfigurator);
		/// <summary>
		/// Its full name is searched for in Unity stack traces, so messages that log4net itself
		/// sent to Unity are not fed back into log4net.
		/// </summary>
		private static readonly Type m_Log4NetAppenderType = typeof(UnityDebugAppender);
		/// <summary>
		/// Passed as the caller type when Unity messages are forwarded into log4net.
		/// </summary>
		private static readonly Type m_UnityNativeLoggerType = typeof(UnityEngine.Debug);
		/// <summary>
		/// Logger name under which every forwarded Unity message is logged.
		/// </summary>
		private const string UNITY_LOGGER = "Unity";

		#endregion

		#region Static Fields

		#region Fields
		/// <summary>
		/// Static, so every instance and the static Unity callback share one forwarding logger,
		/// created on first need.
		/// </summary>
		private static log4net.Core.ILogger m_UnityLogger = null;
		/// <summary>
		/// Cache from appender name to the built appender, valid for one configuration pass.
		/// InternalConfigure clears it, so each pass builds fresh appenders.
		/// </summary>
		readonly Dictionary<string, IAppender> m_AppenderBag = new Dictionary<string, IAppender>();
		/// <summary>
		/// Stays null until StartListeningToUnityNativeMessages sets it, before the Unity callback
		/// is subscribed.
		/// </summary>
		static string m_Log4NetAppenderTypeStr = null;
		#endregion

		#endregion

		#region Private Static Methods

		private static MethodInfo FindMethodInfo(Type aTargetType, string aName)
		{
			// Returns the first non-static method whose name matches aName or "Add" plus aName and
			// that has exactly one parameter. For example, aName "Filter" matches Filter(x) or
			// AddFilter(x). Overloads with other parameter counts are skipped.
			string propertyName = aName;
			string addMethodName = "Add" + aName;
			MethodInfo[] methods = aTargetType.GetInstanceMethods();
			foreach(MethodInfo methInfo in methods)
				if (!methInfo.IsStatic)
					if (methInfo.Name.CompareInvariant(propertyName) == 0 || methInfo.Name.CompareInvariant(addMethodName) == 0)
					{
						ParameterInfo[] args = methInfo.GetParameters();
						if (args.Length == 1)
							return methInfo;
					}
			return null;
		}

		#endregion

		#region Public Methods

		public void Init()
		{
			// The repository is the one log4net associates with this class's assembly, the same
			// one StartListeningToUnityNativeMessages gets its logger from.
			ILoggerRepository repository = LogManager.GetRepository(typeof(UnityEditorConfigurator).GetAssembly());
			Configure(repository);
			log4net.Core.ILogger configuratorLoggerTmp = LogManager.GetLogger(typeof(UnityEditorConfigurator)).Logger;
			// Written after Configure, so this message already passes through the newly configured
			// loggers and appenders.
			configuratorLoggerTmp.Log(m_DeclaringType, Level.Info, "Using custom log4net configuration.", null);
		}

		#endregion

		#region Private Methods

		private ICollection Configure(ILoggerRepository aRepository)
		{
			// The adapter collects every LogLog message raised inside the using block into the
			// list. Disposing it ends the collection before the list is stored on the repository.
			List<LogLog> retConfigMessages = new List<LogLog>();
			using (new LogLog.LogReceivedAdapter(retConfigMessages))
			{
				InternalConfigure(aRepository);
			}
			// With a null repository, the collected messages, including InternalConfigure's error,
			// are still returned, but nothing is marked configured.
			if (aRepository != null)
			{
				aRepository.ConfigurationMessages = retConfigMessages;
				aRepository.Configured = true;
				// Only LoggerRepositorySkeleton exposes RaiseConfigurationChanged, so other
				// repositories get no change notification.
				if (aRepository is LoggerRepositorySkeleton)
					(aRepository as LoggerRepositorySkeleton).RaiseConfigurationChanged(new ConfigurationChangedEventArgs(retConfigMessages));
			}
			return retConfigMessages;
		}

		private void InternalConfigure(ILoggerRepository aRepository)
		{
			if (aRepository == null)
			{
				LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: Configuration: no ILoggerRepository specified.");
				return;
			}
			LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Configuring repository [" + aRepository.Name + "] using " + m_DeclaringType + ".");
			// Clearing first means appenders from an earlier call are not reused. Every reference
			// in this pass builds new instances.
			m_AppenderBag.Clear();
			// The asset only switches internal debugging when it is not already on. For example,
			// with debugging already enabled, m_Debug false leaves it enabled.
			if (m_Debug.IsDefined() && !LogLog.InternalDebugging)
			{
				LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Internal debug attribute [" + m_Debug + "].");
				if (m_Debug.IsDefined())
					LogLog.InternalDebugging = m_Debug.ToBool();
			}
			// Merge is the default and keeps existing loggers. Overwrite resets the repository
			// first, so loggers not named in the asset lose their settings.
			ConfigUpdateMode cfgUpdateMode = m_Update.IsDefined() ? m_Update : ConfigUpdateMode.Merge;
			LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Configuration update mode [" + cfgUpdateMode + "].");
			if (cfgUpdateMode == ConfigUpdateMode.Overwrite)
			{
				// Reset repository before applying configuration
				aRepository.ResetConfiguration();
				LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Configuration reset before reading config.");
			}
			// Root first, then named loggers, then renderers. Appenders are built on demand during
			// the first two steps, as references are met.
			if (m_Root != null && m_Root.IsDefined())
				m_Root.Configure(this, aRepository);
			foreach(LoggerConfig loggerConfig in m_Loggers)
			{
				loggerConfig.Configure(this, aRepository);
			}
			foreach(RendererConfig rendererConfig in m_Renderers)
			{
				rendererConfig.Configure(this, aRepository);
			}
			// The fixed LogMessageWithContext renderer is put after the configured renderer
			// entries, so it replaces any entry for that same class.
			Hierarchy h = aRepository as Hierarchy;
			// Register the default renderer map. This should be done before Params are processed as logger levels could be defined in Params.
			LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Rendering class [" + typeof(LogMessageWithContextRenderer) + "], Rendered class [" + typeof(LogMessageWithContext) + "].");
			IObjectRenderer renderer = new LogMessageWithContextRenderer();
			h.RendererMap.Put(typeof(LogMessageWithContext), renderer);
			// Top-level params target the Hierarchy object itself, not a logger.
			foreach(Param param in m_Params)
			{
				// We at this stage do not have enough possibilities to resolve potentially configured object recursivelly
				// based on current semantics of the unity config file.
				param.SetOnTarget(h, aRepository);
			}
			// As with logger levels, All only feeds the debug message. The threshold is assigned
			// only when the asset defines one.
			LevelValues cfgThreshold = m_Threshold.IsDefined() ? m_Threshold : LevelValues.All;
			Level l = cfgThreshold.ToLevel();
			LogLog.Debug(m_DeclaringType, "UnityEditorConfigurator: Hierarchy Threshold [" + l.DisplayName + "].");
			if (m_Threshold.IsDefined())
				aRepository.Threshold = l;
			// Done Unity Editor Configuration
		}

		private IAppender FindAppenderByReference(string aAppenderName, ILoggerRepository aRepository)
		{
			IAppender retAppender = null;
			// A cache hit returns the same instance, so every logger naming this appender shares
			// it within one pass.
			bool alreadyParsed = m_AppenderBag.TryGetValue(aAppenderName, out retAppender);
			if (alreadyParsed)
				return retAppender;
			AppenderConfig appenderConfig = null;
			foreach(AppenderConfig cfg in m_Appenders)
			{
				// Exact name match, first entry wins. A second definition with the same name is
				// never reached.
				if (cfg.m_Name == aAppenderName)
				{
					appenderConfig = cfg;
					break;
				}
			}
			if (appenderConfig != null)
			{
				// A failed build is not cached, so a later reference to the same name tries again
				// and logs again.
				retAppender = appenderConfig.InstantiateAppender(this, aRepository);
				if (retAppender != null)
				{
					// We parsed this node for the first time -> remember it.
					m_AppenderBag[aAppenderName] = retAppender;
				}
				return retAppender;
			}
			LogLog.Error(m_DeclaringType, "UnityEditorConfigurator: No appender named [" + aAppenderName + "] could be found.");
			return null;
		}

		#endregion

		#region Public Static Methods

		public static void StartListeningToUnityNativeMessages()
		{
			// ?? keeps an existing logger. The appender type name must be set before subscribing,
			// because the handler reads it on every message.
			m_UnityLogger = m_UnityLogger ?? LogManager.GetLogger(typeof(UnityEditorConfigurator).GetAssembly(), UNITY_LOGGER).Logger;
			m_Log4NetAppenderTypeStr = m_Log4NetAppenderType.FullName;
			Application.logMessageReceived += OnUnityEngineDebugLog;
		}

		private static void OnUnityEngineDebugLog(string aLogString, string aStackTrace, LogType aType)
		{
			// Messages whose stack trace mentions UnityDebugAppender came out of log4net, so they
			// are skipped here to avoid a log4net to Unity to log4net loop.
			if (!LogComesFromLog4NetAppender(aStackTrace))
			{
				Level log4netLevel;
				// Mapping: Log becomes Debug, Warning becomes Warn, Error and Exception become
				// Error, Assert becomes Fatal, and any other type falls back to Debug.
				switch (aType)
				{
				case LogType.Log:
					{
						log4netLevel = Level.Debug;
						break;
					}
				case LogType.Warning:
					{
						log4netLevel = Level.Warn;
						break;
					}
				case LogType.Error:
				case LogType.Exception:
					{
						log4netLevel = Level.Error;
						break;
					}
				case LogType.Assert:
					{
						log4netLevel = Level.Fatal;
						break;
					}
				default:
					{
						log4netLevel = Level.Debug;
						break;
					}
				}
				// Created on demand if the logger is still null when a message arrives.
				if (m_UnityLogger == null)
					m_UnityLogger = LogManager.GetLogger(typeof(UnityEditorConfigurator).GetAssembly(), UNITY_LOGGER).Logger;
				if (m_UnityLogger != null)
					m_UnityLogger.Log(m_UnityNativeLoggerType, log4netLevel, aLogString, null);
			}
		}

		private static bool LogComesFromLog4NetAppender(string aStackTrace)
		{
			// Plain substring test on the full type name of UnityDebugAppender.
			return aStackTrace.Contains(m_Log4NetAppenderTypeStr);
		}

		/// <summary>
		/// Both callbacks do nothing, so only Unity's own serialization of the public fields takes
		/// place.
		/// </summary>
		void ISerializationCallbackReceiver.OnAfterDeserialize()
		{
		}

		void ISerializationCallbackReceiver.OnBeforeSerialize()
		{
		}

		#endregion

	}
}
