using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

using ObreVik.Reflection;

namespace ObreVik
{
	/// <summary>
	/// Searches all loaded types for implementations that can be used
	/// on the current device.
	/// Interfaces that can be implemented:
	/// <list type="ul">
	/// <item><see cref="ICloudBackup"/> - Allows to flag files to be excluded from
	///       cloud backups.</item>
	/// <item><see cref="IStorageCheck"/> - Device storage free space check.</item>
	/// </list>
	/// An implementing class must be tagged with the <see cref="ImplementationAttribute"/>.
	/// If more than one implementation of an interface is found, the first one is kept.
	/// 
	/// Once implemented these classes can be used as following:
	/// \code
	/// using ObreVik;
	/// 
	/// class <some_class_where_the_interface_is_needed> {
	///    // Cloud Flags.
	///    CurrentDevice.SetNoCloudBackupFlag(<existing_file_path>);
	///    CurrentDevice.ResetNoCloudBackupFlag(<existing_file_path>);
	///		
	///    // Storage checking.
	///    long lFreeSpace = CurrentDevice.GetStorageFreeSpace();
	///    bool bResult = CurrentDevice.HasStorageFreeSpace(<requested_free_space>);
	/// }
	/// \endcode
	/// 
	/// </summary>
	public class CurrentDevice {

		#region Members
		private static bool mInitialized;
		private static IStorageCheck mStorageCheckImpl;
		private static ICloudBackup mCloudBackupImpl;
		#endregion
		
		#region Public Methods
		/// <summary>
		/// The static constructor runs the type scan before this body executes, so calling Init
		/// forces discovery and reports whether it finished.
		/// </summary>
		public static bool Init()
		{
			return mInitialized;
		}

		public static long GetStorageFreeSpace()
		{
			// Requires an IStorageCheck implementation to have been found; the field stays null
			// otherwise.
			return mStorageCheckImpl.GetFreeSpace();
		}

		public static bool HasStorageFreeSpace(int aRequiredSize)
		{
			return mStorageCheckImpl.HasFreeSpace(aRequiredSize);
		}

		public static void ResetNoCloudBackupFlag(string aPath)
		{
			// Requires an ICloudBackup implementation to have been found; the field stays null
			// otherwise.
			mCloudBackupImpl.ResetNoBackupFlag(aPath);
		}

		public static void SetNoCloudBackupFlag(string aPath)
		{
			mCloudBackupImpl.SetNoBackupFlag(aPath);
		}

		static CurrentDevice()
		{
			InitInternal();
		}
		#endregion

		#region Private Methods
		private static void InitInternal() 
		{
			if (mInitialized)
			{
				return;
			}

			ReflectionUtil.IterateTypes(CheckForType);
			mInitialized = true;
		}

		private static void CheckForType(Assembly aAssembly, Type aType, Exception aException)
		{
			// The else-if means a type implementing both interfaces is registered only as
			// IStorageCheck.
			if (IsValidImplementationClass<IStorageCheck>(aType))
			{
				InstanciateImplementation<IStorageCheck>(aType, ref mStorageCheckImpl);
			} else if (IsValidImplementationClass<ICloudBackup>(aType))
			{
				InstanciateImplementation<ICloudBackup>(aType, ref mCloudBackupImpl);
			}
		}

		private static bool IsValidImplementationClass<T>(Type aType)
		{
			return aType.GetInterface(typeof (T).FullName) != null
			       && aType.GetCustomAttributes<ImplementationAttribute>(true).Any();
		}

		private static void InstanciateImplementation<T>(Type aType, ref T aObjectImpl) where T : class
		{
			// The first type reached during iteration wins; later candidates are logged and
			// ignored.
			if (aObjectImpl != null)
			{
				UnityEngine.Debug.LogWarning(string.Format("Implementation of '{0}' is not unique. First definition '{1}' will be taken prior to '{2}'",
				                                   typeof(T).Name,
				                                   aObjectImpl.GetType().FullName,
				                                   aType.FullName));

				return;
			} 
			
			// Activator.CreateInstance needs a public parameterless constructor and throws without
			// one.
			aObjectImpl = Activator.CreateInstance(aType) as T;
		}

		public static string GetMachineName ()
		{
			return System.Environment.MachineName;
		}

		#endregion
	}
}
