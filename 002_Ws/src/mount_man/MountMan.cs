/*
 * Ties a boolean mount task to an unmount callback that disposal runs only if the mount succeeded;
 * a helper disposes a reference, ignores exceptions and resets it.
 */
using UnityEngine;
using System;
using waitable_task;

namespace mount_man {
	internal class MountPoint : IDisposable {
		private Action m_unmounter;
		public MountPoint(Task<bool> task, Action unmounter) {
			this.MountTask = task;
			this.m_unmounter = unmounter;
		}
		public Task<bool> MountTask { get; private set; }

		public void Dispose() {
			if (this.MountTask == null) {
				return;
			}
			// The unmounter is cleared after running and MountTask is nulled below, so a repeat
			// Dispose returns early.
			if (this.MountTask.Result && this.m_unmounter != null) {
				this.m_unmounter();
				this.m_unmounter = null;
			}
			using (this.MountTask) {
				this.MountTask = null;
			}
		}
	}

	static class Util {
		public static void Dispose<T>(ref T obj) where T : IDisposable {
			if (obj == null) {
				return;
			}
			try {
				obj.Dispose();
			}
			catch (Exception) {
			}
			obj = default(T);
		}
		
		[System.Diagnostics.Conditional("DEBUG")]
		private static void ERROR(string fmt, params object[] args) {
		}
	}
}
