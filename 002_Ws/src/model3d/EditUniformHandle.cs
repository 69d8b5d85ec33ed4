/*
 * Shares EditUniform builds between callers by caching reference-counted handles keyed on the
 * config signature. Full builds and prefetch-only builds live in separate tables. Create either
 * returns an existing handle with its count raised, or constructs a new one that starts its build
 * at once. Each Create is matched by one Dispose, and the Dispose that drops the count to zero
 * removes the handle from its table and disposes the uniform. The property getters then return
 * null.
 */
namespace model3d
{
	using System.Collections.Generic;
	using UnityEngine;
	using mount_man;
	using waitable_task;

	internal class EditUniformHandle : BaseClass
	{
		#region cache
		static Dictionary<string, EditUniformHandle> g_db =
			new Dictionary<string, EditUniformHandle>();
		static Dictionary<string, EditUniformHandle> g_prefetch =
			new Dictionary<string, EditUniformHandle>();
		#endregion

		#region member variables
		int m_ref;
		string m_key;
		EditUniform m_editUniform;

		/// <summary>
		/// This is the task of the underlying build; Image and the fonts are complete only after it
		/// finishes.
		/// </summary>
		public Task CreateTask { get; private set; }

		EditUniformHandle(EditUniformConfig config, string key, Priority priority, bool prefetchOnly)
		{
			m_editUniform = EditUniform.Create();
			m_key = key;
			// The count starts at one for the caller of Create that constructs this handle.
			m_ref = 1;
			CreateTask = m_editUniform.CreateAsync(config, priority, prefetchOnly);
		}
		#endregion

		#region public accessor
		public AsyncImage2D Image
		{
			get
			{
				if (m_editUniform == null) {
					return null;
				}
				return m_editUniform.Image;
			}
		}

		public Texture2D NameFont
		{
			get
			{
				if (m_editUniform == null) {
					return null;
				}
				return m_editUniform.NameFont;
			}
		}

		public Texture2D BackNumberFont
		{
			get
			{
				if (m_editUniform == null) {
					return null;
				}
				return m_editUniform.BackNumberFont;
			}
		}

		public Texture2D ChestNumberFont
		{
			get
			{
				if (m_editUniform == null) {
					return null;
				}
				return m_editUniform.ChestNumberFont;
			}
		}

		public Texture2D LegNumberFont
		{
			get
			{
				if (m_editUniform == null) {
					return null;
				}
				return m_editUniform.LegNumberFont;
			}
		}
		#endregion

		#region dispose
		public override void Dispose()
		{
			--m_ref;
			if (m_ref <= 0) {
				// The key is removed only from a table whose entry is still this handle, since a
				// newer build may have replaced it.
				EditUniformHandle entry;
				if (g_db.TryGetValue(m_key, out entry) && entry == this) {
					g_db.Remove(m_key);
				}
				if (g_prefetch.TryGetValue(m_key, out entry) && entry == this) {
					g_prefetch.Remove(m_key);
				}
				Util.Dispose(ref m_editUniform);
			}
			base.Dispose();
		}
		#endregion

		#region static accessor
		public static EditUniformHandle Create(
			EditUniformConfig config,
			Priority priority,
			bool prefetchOnly
		)
		{
			string key = config.Signature();

			{
				EditUniformHandle handle;
				// A full build also satisfies a prefetch request, so this table is checked first
				// in both modes.
				if (g_db.TryGetValue(key, out handle)) {
					handle.m_ref += 1;
					return handle;
				}
			}

			// A full request drops any prefetch entry for the key, so later prefetch requests find
			// the full build instead. The dropped handle stays alive for its current holders.
			if (!prefetchOnly) {
				g_prefetch.Remove(key);
			} else {
				EditUniformHandle handle;
				if (g_prefetch.TryGetValue(key, out handle)) {
					handle.m_ref += 1;
					return handle;
				}
			}

			var ret = new EditUniformHandle(config, key, priority, prefetchOnly);

			if (prefetchOnly) {
				g_prefetch[key] = ret;
			} else {
				g_db[key] = ret;
			}

			return ret;
		}
		#endregion
	}
}
