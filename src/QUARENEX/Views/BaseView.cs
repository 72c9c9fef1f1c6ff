/*
 * Base for every view. It exposes UserService, ViewManager, SoundManager and UpdateManager, each
 * resolved lazily through SC, and keeps a list of disposables that end with the view. It can also
 * schedule a delayed database commit. Disposal clears the object's update jobs and disposes every
 * registered item, and OnDestroy triggers it.
 */
using QUARENEX.Managers;
using QUARENEX.Services;
using Melsatra;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QUARENEX.Views
{
    public abstract class BaseView : MonoBehaviour, IDisposable
    {
        private UserService _UserService;
        private ViewManager _ViewManager;
        private SoundManager _SoundManager;
        private UpdateManager _UpdateManager;

        protected List<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>
        /// Each service getter retries resolution while its field is null, so it returns null if
        /// the service was never registered.
        /// </summary>
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    SC.TryResolve(out _UserService);
                }
                return _UserService;
            }
        }

        public ViewManager ViewManager
        {
            get
            {
                if (_ViewManager == null)
                {
                    SC.TryResolve(out _ViewManager);
                }
                return _ViewManager;
            }
        }

        public SoundManager SoundManager
        {
            get
            {
                if (_SoundManager == null)
                {
                    SC.TryResolve(out _SoundManager);
                }
                return _SoundManager;
            }
        }

        public UpdateManager UpdateManager
        {
            get
            {
                if (_UpdateManager == null)
                {
                    SC.TryResolve(out _UpdateManager);
                }
                return _UpdateManager;
            }
        }

        public void InvokeCommitDatabase()
        {
            // Unity's Invoke finds CommitDatabase by name after 0.1 seconds. Renaming that method
            // breaks the commit without a compile error, and each call schedules its own commit.
            Invoke("CommitDatabase", 0.1f);
        }

        private void CommitDatabase()
        {
            UserService.CommitDatabase();
        }

        private void OnDestroy()
        {
            Dispose();
        }

        protected void AddDisposable(IDisposable disposable)
        {
            _disposables.Add(disposable);
        }

        protected void RemoveDisposable(IDisposable disposable)
        {
            disposable.Dispose();
            _disposables.Remove(disposable);
        }

        /// <summary>
        /// Unlike Dispose, this leaves UpdateManager jobs in place.
        /// </summary>
        public virtual void ClearDisposables()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Jobs are keyed by this GameObject; the null check covers an unresolved
                // UpdateManager.
                if (UpdateManager != null)
                {
                    UpdateManager.ClearUpdateJob(gameObject);
                }

                foreach (var disposable in _disposables)
                {
                    disposable.Dispose();
                }
                _disposables.Clear();
            }
        }
    }
}
