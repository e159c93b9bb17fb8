namespace allalor.common.locking
{
	using System;
	using common.atomic;
	
	/// <summary>
	/// Synchronization lock allowing the locking process to be done using a token or a master key (password)
	/// </summary>
	public class SafeLock
	{
		private AtomicBoolean isLocked;
		private string lockToken;

		/// <summary>
		/// Create a new SafeLock with no locking token. A mutation of this lock instance
		/// will be able to lock this instance
		/// </summary>
		public SafeLock ()
		{
			// An empty token with an unlocked state; the first Lock call replaces the token with a
			// new one.
			lockToken = string.Empty;
			isLocked = new AtomicBoolean(false);
		}
		
		/// <summary>
		/// Create a new SafeLock with a locking token. A mutation of this lock instance
		/// will be able to lock this instance but will not be able to unlock it without the provided token
		/// </summary>
		/// <param name='lockToken'>
		/// Lock token.
		/// </param>
		public SafeLock (string lockToken)
		{
			if (string.IsNullOrEmpty(lockToken))
				throw new ArgumentNullException("lockToken", "Cannot be null or empty.");
			
			this.lockToken = lockToken;
			// A lock built with a token starts locked, so only the holder of that token can open
			// it first.
			isLocked = new AtomicBoolean(true);
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is locked.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is locked; otherwise, <c>false</c>.
		/// </value>
		public bool IsLocked {
			get { return isLocked.Value; }
		}
		
		/// <summary>
		/// Lock this instance.
		/// The locker is generated and must be used to unlock this instance.
		/// </summary>
		public string Lock() {
			// Not synchronized since the atomicBoolean does it already
			if (!isLocked.CompareAndSet(false,true))
				throw new InvalidOperationException("Already locked.");
			
			// Each Lock issues a new GUID string that replaces the stored token, so tokens from
			// earlier Lock calls no longer unlock.
			return lockToken = Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Unlock this instance.
		/// </summary>
		public void Unlock(string token) {
			// Not synchronized since the atomicBoolean does it already
			if (lockToken != token)
				throw new InvalidOperationException("Invalid lock token specified.");
			// The token is checked first, so a wrong token always fails; a correct token on an
			// open lock reports "Already unlocked".
			if (!isLocked.CompareAndSet(true,false))
				throw new InvalidOperationException("Already unlocked.");
		}
	}
}
