using System;
using System.Runtime.Serialization;

namespace ObdaLor.DrataRa.Exception
{
	/// <summary>
	/// A field of a record holds a value the record cannot be saved with; sField names it.
	/// </summary>
	[Serializable()]
	public class FieldException: DrataRaException
	{
		public readonly string sField;
		internal FieldException(string sMessage): base(sMessage) { sField = ""; }
		internal FieldException(string sField, string sMessage): base(sMessage) { this.sField = sField; }
		protected FieldException(SerializationInfo info, StreamingContext context): base(info, context) {}
	}

	/// <summary>
	/// A required field is blank.
	/// </summary>
	[Serializable()]
	public class MissingFieldException: FieldException
	{
		internal MissingFieldException(string sField): base(sField, sField + " is required.") {}
		protected MissingFieldException(SerializationInfo info, StreamingContext context): base(info, context) {}
	}

	/// <summary>
	/// A field that must be unique holds the value of another record, ixExisting.
	/// </summary>
	[Serializable()]
	public class DuplicateFieldValueException: FieldException
	{
		public readonly int ixExisting;
		internal DuplicateFieldValueException(string sField, int ixExisting): base(sField, sField + " duplicates the value of record " + ixExisting + ".") { this.ixExisting = ixExisting; }
		protected DuplicateFieldValueException(SerializationInfo info, StreamingContext context): base(info, context) {}
	}
}
