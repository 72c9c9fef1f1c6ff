/*
 * Queues entity inserts, updates and deletes in memory and writes them to SQLite in one
 * transaction on Commit. The Mark methods decide which of three sets an entity lands in, Commit
 * drains them in insert, update, delete order, and one lock guards the sets and the connection
 * setter.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using SQLite;

namespace Melsatra.Data
{
	public class UnitOfWork : IUnitOfWork
	{
		/// <summary>
		/// Held weakly, so this class does not keep the connection alive; if it has been collected,
		/// Commit sees null and leaves everything queued.
		/// </summary>
		private WeakReference _Connection = new WeakReference (null);
		public SQLiteConnection Connection {
			get {
				var conn = _Connection.Target as SQLiteConnection;
				return conn;
			}
			set {
				lock (lockObject) {
					_Connection.Target = value;
				}
			}
		}
		private readonly object lockObject = new object ();



		public UnitOfWork ()
		{
		}

		/// <summary>
		/// An entity sits in at most one set, which the Mark methods keep by moving or rejecting
		/// it; membership follows the entity's own Equals and GetHashCode.
		/// </summary>
		private readonly HashSet<IDataAccessObject> Inserted = new HashSet<IDataAccessObject> ();
		private readonly HashSet<IDataAccessObject> Updated = new HashSet<IDataAccessObject> ();
		private readonly HashSet<IDataAccessObject> Deleted = new HashSet<IDataAccessObject> ();

		private bool Insert (IDataAccessObject dao)
		{
			var conn = Connection;
			// True only when a connection exists and at least one row was affected; Commit ignores
			// the result.
			return conn != null && conn.Insert (dao) > 0;
		}

		private bool Update (IDataAccessObject dao)
		{
			var conn = Connection;
			return conn != null && conn.Update (dao) > 0;
		}

		private bool Delete (IDataAccessObject dao)
		{
			var conn = Connection;
			return conn != null && conn.Delete (dao) > 0;
		}

		public void MarkNew (IDataAccessObject entity)
		{
			lock (lockObject) {
				if (Inserted.Contains (entity) || Updated.Contains (entity))
					throw new InvalidOperationException (string.Format ("attempt to create {0}, already exist", entity.ToString ()));

				// Remove runs before the throw, so a deleted entity passed here leaves the delete
				// queue and is neither inserted nor deleted on Commit.
				if (Deleted.Remove (entity))
					throw new InvalidOperationException (string.Format ("attempt to re-create {0}, already removed", entity.ToString ()));

				Inserted.Add (entity);
			}
		}

		public void MarkDirty (IDataAccessObject entity)
		{
			lock (lockObject) {
				if (Deleted.Contains (entity))
					throw new InvalidOperationException (string.Format ("attempt to update {0} after deleted", entity.ToString ()));
			
				// A pending insert already writes the current state, so no update is queued for
				// it.
				if (Inserted.Contains (entity))
					return;
			
				if (Updated.Contains (entity))
					return;
			
				Updated.Add (entity);
			}
		}

		public void MarkDeleted (IDataAccessObject entity)
		{
			lock (lockObject) {
				if (Deleted.Contains (entity))
					throw new InvalidOperationException (string.Format ("attempt to delete {0} after deleted", entity.ToString ()));
				
				// if 'new' then isn't written yet, so just remove
				if (Inserted.Remove (entity))
					return;
				
				// if 'dirty' then remove from update list, can still do delete
				if (Updated.Remove (entity)) {
					Deleted.Add (entity);
					return;
				}
			
				// otherwise no changes made, can delete
				Deleted.Add (entity);
			}
		}

		public void Commit ()
		{
			lock (lockObject) {
				if (Inserted.Count > 0 || Updated.Count > 0 || Deleted.Count > 0) {					
					// Without a connection the sets stay queued for a later Commit.
					if (Connection != null) {
						// Inserts run before updates and updates before deletes. The sets are
						// cleared only once the transaction has gone through, so a write that
						// throws rolls back with every set still queued.
						Connection.RunInTransaction (()=>{	
							foreach (IDataAccessObject dao in Inserted)
								Insert (dao);
							foreach (IDataAccessObject dao in Updated)
								Update (dao);
							foreach (IDataAccessObject dao in Deleted)
								Delete (dao);
						});
						Inserted.Clear ();
						Updated.Clear ();
						Deleted.Clear ();
					}
				}
			}
		}
	}
}
