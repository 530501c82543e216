using System;
using ObdaLor.DrataRa.Exception;

namespace ObdaLor.DrataRa.Plugins.Entity
{
	/// <summary>
	/// Base of the read-only plugin proxies. A proxy holds a copy of its record's fields and the
	/// rights of its user, fixed when it was made; fDirty makes the next read copy the fields
	/// again. With IgnorePermissions set, a plugin skips the checks.
	/// </summary>
	[Serializable]
	public abstract class CProxyReadOnlyBase
	{
		protected bool fReadable;
		protected bool fWritable;
		protected bool fDirty;
		private protected ObdaLor.DrataRa.CPerson personUser;
		private bool m_fIgnorePermissions;

		internal CProxyReadOnlyBase(bool fReadable, ObdaLor.DrataRa.CPerson personUser = null)
		{
			this.fReadable = fReadable;
			this.fWritable = false;
			this.personUser = personUser;
		}

		public bool IgnorePermissions
		{
			get { return m_fIgnorePermissions; }
			set { m_fIgnorePermissions = value; }
		}

		public bool IsReadable
		{
			get { return fReadable; }
		}

		public bool IsWritable
		{
			get { return fWritable; }
		}

		protected void AssertReadable()
		{
			if (!fReadable)
			{
				throw new DrataRaSecurityException("Permission denied: this " + GetType().Name + " is not readable.");
			}
		}

		protected void AssertWritable()
		{
			if (!fWritable)
			{
				throw new DrataRaSecurityException("Permission denied: this " + GetType().Name + " is not writable.");
			}
		}

		protected void AssertIgnorePermissions()
		{
			if (!IgnorePermissions)
			{
				throw new DrataRaSecurityException("Permission denied: this member needs IgnorePermissions.");
			}
		}

		/// <summary>
		/// The proxy's user (the logged-on person when none was given) must be allowed to see
		/// person ixPerson.
		/// </summary>
		protected void AssertCanSee(int ixPerson)
		{
			int ixViewer = (personUser != null) ? personUser.ixPerson : __Global.__Current.GetPersonID();
			if (!__Global.__Current.GetPermissionManager().CanSee(ixViewer, ixPerson))
			{
				throw new DrataRaSecurityException("Permission denied: person " + ixPerson + " is not visible.");
			}
		}

		protected abstract void ReloadFields();

		protected abstract void ReloadFieldsFrom(CProxyReadOnlyBase proxy);
	}

	/// <summary>
	/// Base of the proxies that can also change their record.
	/// </summary>
	[Serializable]
	public abstract class CProxyBase : CProxyReadOnlyBase
	{
		internal CProxyBase(bool fReadable, bool fWritable, ObdaLor.DrataRa.CPerson personUser = null) : base(fReadable, personUser)
		{
			this.fWritable = fWritable;
		}
	}
}
