/*
 * Wraps a forward-only DbDataReader as a read-only record cursor. Assigning the Reader property
 * builds the field list from the reader's schema table on the first assignment, then advances one
 * row, so EOF is already set before any value is read. Values are read by column index from the
 * current row, and the base versions of the write operations throw InvalidOperationException.
 * Disposal releases the reader only when DbConnectionFactory.ShouldDispose allows it, and the
 * finalizer runs the same path. DataReaderCursor is the concrete form that takes its reader in the
 * constructor.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.Common;

using Wasabi.Runtime.ADO;

namespace Wasabi.Runtime.ADO {

    /// <summary>
    /// A Cursor provides access to stored data, just like an MS-Access Recordset.
    /// It may or may not be completely loaded into memory. It is generally 
    /// connected to Database, and changes in the Cursor may be reflected in the 
    /// database.
    /// </summary>
    internal abstract class Cursor : IDisposable {

        private System.Data.Common.DbDataReader reader;
        private Fields fields;
        private bool eof;

        private System.Data.DataTable schema;

        protected System.Data.Common.DbDataReader Reader {
            get {
                return reader;
            }
            set {
                // The schema is built only on the first assignment, and later readers reuse the
                // existing fields. Each assignment reads one row, so the cursor sits on the first
                // record, or at EOF when the result is empty.
                bool first = reader == null;
                reader = value;
                if (first)
                    this.FillSchema(reader.GetSchemaTable());
                this.MoveNext();
            }
        }

        public Fields Fields {
            get {
                return fields;
            }
        }

        protected System.Data.DataTable GetSchema() {
            return schema;
        }
    
        protected void FillSchema(System.Data.DataTable schema) {
            if (schema == null)
                throw new ArgumentNullException("schema");
            this.schema = schema;
            // When the schema table has no IsHidden column, every column becomes a field, and a
            // null IsHidden counts as visible.
            bool ishidden = schema.Columns.Contains("IsHidden");
            List<Field> list = new List<Field>();
            int ix = 0;
            foreach (System.Data.DataRow row in schema.Rows) {
                if (ishidden && !row.IsNull("IsHidden") && ((bool) row["IsHidden"]))
                    continue;
                // ix counts only visible columns. For columns A, hidden B and C, field C gets
                // index 1 while its reader ordinal is 2.
                Field field = new Field(this, row, ix++);
                list.Add(field);
            }
            fields = new Fields(list);
        }

        public virtual object this[int ix] {
            get {
                // A DBNull value throws instead of returning DBNull.Value, so callers check IsNull
                // first.
                if (this.reader.IsDBNull(ix))
                    throw new NullReferenceException(string.Format("Column '{0}' value is DBNull", reader.GetName(ix)));
                return this.reader.GetValue(ix);
            }
            set {
                this.NotWritable();
            }
        }

        public virtual bool IsNull(int ix) {
            return this.Reader.IsDBNull(ix);
        }

        internal virtual bool EOF {
            get {
                return this.eof;
            }
        }

        internal virtual void AddNew() {
            this.NotWritable();
        }

        internal virtual void Update() {
            this.NotWritable();
        }

        internal void Close() {
            if (this.reader != null) {
                this.reader.Close();
            }
        }

        internal virtual void Delete() {
            this.NotWritable();
        }

        internal virtual void MoveNext() {
            Util.RerunIfDeadlock(delegate() {
                // eof becomes true once Read returns false, and the read runs inside
                // Util.RerunIfDeadlock.
                this.eof = !this.reader.Read();
            });
        }

        internal virtual bool IsClosed {
            get {
                // A cursor with no reader yet, or one whose reader Dispose has cleared, counts as
                // closed.
                return this.Reader == null
                    || this.reader.IsClosed;
            }
        }

        private void NotWritable() {
            throw new System.InvalidOperationException(
                "Current RecordSet is not writable, use a KeySet RecordSet");
        }

        #region IDisposable Members

        /// <summary>
        /// Ensure that Dispose(false) is called when finalizing
        /// </summary>
        ~Cursor() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
        }

        /// <summary>
        /// Dispose the reader if required,
        /// release underlying native resources (unnecessary, but compatible)
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (this.reader != null) {
                if (DbConnectionFactory.ShouldDispose(this.reader))
                    this.reader.Dispose();
            }
            // The field is cleared even when the reader was not disposed, so IsClosed then reports
            // true and Close does nothing.
            this.reader = null;
            // Only an explicit Dispose suppresses finalization, because the finalizer passes
            // false.
            if (disposing)
                GC.SuppressFinalize(this);
        }

        #endregion
    }

    internal sealed class DataReaderCursor : Cursor {

        public DataReaderCursor(System.Data.Common.DbDataReader reader) {
            // Assigning through the property loads the schema and moves to the first row.
            this.Reader = reader;
        }
    }
}
