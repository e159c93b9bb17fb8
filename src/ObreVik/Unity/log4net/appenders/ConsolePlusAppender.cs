/*
 * A log4net appender that copies each logging event into a ConsolePlusEvent and publishes it
 * through Log4NetListener instead of writing text. On construction it subscribes to the
 * repository's logger-creation event, if the repository is a Hierarchy, so it can forward new
 * logger names. It also registers as the source of the current logger-name list, and the finalizer
 * removes both subscriptions. The fix flags decide which optional data are captured: user name and
 * identity become "?" unless fixed, and stack location is copied only when FixLocationInfo is set.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Generic;

using BelmeZa;
using ObreVik.Reflection;
using UnityEngine;

namespace BelmeZa {

	/// <summary>Special console appender to support new developer console and log services integration.</summary>
	public class ConsolePlusAppender : AppenderSkeleton
	{

		/// <summary>
		/// Placeholder sent for user name and identity when their fix flags are off.
		/// </summary>
		private const string NO_INFO = "?";
		/// <summary>
		/// Starts as FixFlags.Partial. Only LocationInfo, UserName and Identity have public
		/// setters; the other bits change only through the protected Fix property.
		/// </summary>
		private FixFlags m_MFixFlags = FixFlags.Partial;

		public ConsolePlusAppender()
		{
			// Only loggers created in the repository of this class's assembly are forwarded, and
			// only if that repository is a Hierarchy.
			var lRepository = LogManager.GetRepository(typeof(ConsolePlusAppender).GetAssembly());
			if (lRepository is Hierarchy)
			{ (lRepository as Hierarchy).LoggerCreatedEvent += ConsolePlusAppender_LoggerCreatedEvent; }
			
			// Lets listeners ask this appender for the names of the existing loggers.
			Log4NetListener.OnGetLoggerNames += GetCurrentLoggerNames;
		}

		~ConsolePlusAppender()
		{
			Log4NetListener.OnGetLoggerNames -= GetCurrentLoggerNames;
			
			var lRepository = LogManager.GetRepository(typeof(ConsolePlusAppender).GetAssembly());
			if (lRepository is Hierarchy)
			{ (lRepository as Hierarchy).LoggerCreatedEvent -= ConsolePlusAppender_LoggerCreatedEvent; }
		}

		/// <summary>To get LoggerNames.</summary>
		private void ConsolePlusAppender_LoggerCreatedEvent(object aSender, LoggerCreationEventArgs aEvt)
		{
			// Forwards just the new logger's name, with this appender as the sender.
			Log4NetListener.PublishLoggerCreationEvent(this, aEvt.Logger.Name);
		}

		/// <summary>Gets or sets the fields that will be fixed in the event.</summary>
		/// <remarks>
		/// <para>
		/// The logging event needs to have certain thread specific values captured before it
		/// can be buffered. See <see cref="LoggingEvent.FixVolatileData()"/> for
		/// details.
		/// </para>
		/// </remarks>
		protected virtual FixFlags Fix {
			get { return m_MFixFlags; }
			set { m_MFixFlags = value; }
		}

		public bool FixMessage {
			get { return ((m_MFixFlags & FixFlags.Message) != 0); }
		}
		public bool FixThreadName {
			get { return ((m_MFixFlags & FixFlags.ThreadName) != 0); }
		}
		public bool FixLocationInfo {
			get { return ((m_MFixFlags & FixFlags.LocationInfo) != 0); }
			// Sets or clears only the LocationInfo bit. For example, true on Partial keeps
			// Partial's bits and adds LocationInfo.
			set { m_MFixFlags = (value)? m_MFixFlags | FixFlags.LocationInfo : m_MFixFlags & ~FixFlags.LocationInfo; }
		}
		public bool FixUserName {
			get { return ((m_MFixFlags & FixFlags.UserName) != 0); }
			set { m_MFixFlags = (value)? m_MFixFlags | FixFlags.UserName : m_MFixFlags & ~FixFlags.UserName; }
		}
		public bool FixDomain {
			get { return ((m_MFixFlags & FixFlags.Domain) != 0); }
		}
		public bool FixIdentity {
			get { return ((m_MFixFlags & FixFlags.Identity) != 0); }
			set { m_MFixFlags = (value)? m_MFixFlags | FixFlags.Identity : m_MFixFlags & ~FixFlags.Identity; }
		}
		public bool FixException {
			get { return ((m_MFixFlags & FixFlags.Exception) != 0); }
		}
		public bool FixProperties {
			get { return ((m_MFixFlags & FixFlags.Properties) != 0); }
		}

		/// <summary>
		/// Returning true makes AppenderSkeleton refuse to append, and report an error, while no
		/// Layout is set. That keeps RenderLoggingEvent below supplied.
		/// </summary>
		protected override bool RequiresLayout {
			get { return true; }
		}



		/// <summary>Logs the event.</summary>
		protected override void Append(LoggingEvent aLoggingEvent)
		{
			// A null event is dropped without notice.
			if (aLoggingEvent == null) return;

			// TimeStamp_ms is milliseconds since LoggingEvent.StartTime, truncated by the cast, so
			// 1.5 s gives 1500. UnityContext is filled only when the message is a
			// LogMessageWithContext, otherwise it is null. LaidOutMessage is the full layout
			// output, and RenderedMessage is the bare message.
			var lCPAEvt = new ConsolePlusEvent
			{
				LoggerName = aLoggingEvent.LoggerName,
				RenderedMessage = aLoggingEvent.RenderedMessage,
				ThreadName = aLoggingEvent.ThreadName,
				TimeStamp = aLoggingEvent.TimeStamp,
				TimeStamp_ms = (long)(aLoggingEvent.TimeStamp - LoggingEvent.StartTime).TotalMilliseconds,
				ExceptionObject = aLoggingEvent.ExceptionObject,
				UserName = (FixUserName) ? aLoggingEvent.UserName : NO_INFO,
				Domain = aLoggingEvent.Domain,
				Identity = (FixIdentity) ? aLoggingEvent.Identity : NO_INFO,
				LaidOutMessage = RenderLoggingEvent(aLoggingEvent),
				UnityContext =
								(aLoggingEvent.MessageObject is LogMessageWithContext) ?
										((LogMessageWithContext)aLoggingEvent.MessageObject).Context : null,
				LevelIndex = aLoggingEvent.Level.ToLevelIndex()
			};

			if (FixLocationInfo)
			{
				// The size passed in is the source frame count, or 0 when there are no frames, and
				// it matches the index x used when copying the frames below.
				lCPAEvt.LocationInformation = new LocationInfo((aLoggingEvent.LocationInformation.StackFrames != null) ? aLoggingEvent.LocationInformation.StackFrames.Length : 0)
				{
					ClassName = aLoggingEvent.LocationInformation.ClassName,
					MethodName = aLoggingEvent.LocationInformation.MethodName,
					FileName = aLoggingEvent.LocationInformation.FileName,
					LineNumber = aLoggingEvent.LocationInformation.LineNumber
				};
				if (aLoggingEvent.LocationInformation.StackFrames != null)
				{
					int x = 0;
					foreach (var sfi in aLoggingEvent.LocationInformation.StackFrames)
					{
						// The method is flattened to "Name(p1, p2)" by joining the parameter
						// strings with ", ".
						var sFrameItem = new StackFrameItem
						{
							ClassName = sfi.ClassName,
							MethodName = String.Format("{0}({1})", sfi.Method.Name, String.Join(", ", sfi.Method.Parameters)),
							FileName = sfi.FileName,
							LineNumber = sfi.LineNumber
						};
						lCPAEvt.LocationInformation.StackFrames[x] = sFrameItem;
						x++;
					}
				}
			}
			else
			{
				// Without location capture an empty LocationInfo is still attached, so receivers
				// never get a null location.
				lCPAEvt.LocationInformation = new LocationInfo();
			}

			Log4NetListener.PublishLoggingEvent(this, lCPAEvt);
		}

		public IList<string> GetCurrentLoggerNames(object aSender)
		{
			// Returns one name per logger in this assembly's repository, in the order log4net
			// returns them.
			var lLoggers = log4net.LogManager.GetCurrentLoggers(typeof(ConsolePlusAppender).GetAssembly());
			var lLoggerList = new List<string>(lLoggers.Length);
			foreach (var lLogger in lLoggers) { lLoggerList.Add(lLogger.Logger.Name); }
			return lLoggerList;
		}
	}
}
