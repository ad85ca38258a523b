/*
 * Holds the outcome of work that finishes later, plus the callbacks waiting on it. Callbacks added
 * before Resolve or Reject are queued. Settle marks the promise settled under the lock on
 * onSuccess, then runs the matching queue outside the lock. A callback added after settling runs
 * at once on the caller's thread if it matches the outcome; otherwise it is dropped.
 */
using System;
using System.Collections.Generic;

namespace DradeNor.Common
{
    /// <summary>
    /// The outcome of work that completes later. Then runs on success and OnFail on failure, when
    /// the work settles, or at once if it already has.
    /// </summary>
    public class Promise
    {
        private readonly List<Action> onSuccess = new List<Action>();
        private readonly List<Action<IEnumerable<Report>>> onFailure = new List<Action<IEnumerable<Report>>>();
        private bool settled;
        /// <summary>
        /// Set together with settled under the lock and left null on success, so a settled promise
        /// with a null failure has been resolved.
        /// </summary>
        private IEnumerable<Report> failure;

        public Promise Then(Action action)
        {
            lock (onSuccess)
            {
                if (!settled)
                {
                    onSuccess.Add(action);
                    return this;
                }
            }
            if (failure == null)
            {
                action();
            }
            return this;
        }

        public Promise OnFail(Action<IEnumerable<Report>> action)
        {
            lock (onSuccess)
            {
                if (!settled)
                {
                    onFailure.Add(action);
                    return this;
                }
            }
            if (failure != null)
            {
                action(failure);
            }
            return this;
        }

        public void Resolve()
        {
            Settle(null);
        }

        public void Reject(IEnumerable<Report> reports)
        {
            Settle(reports);
        }

        private void Settle(IEnumerable<Report> reports)
        {
            lock (onSuccess)
            {
                failure = reports;
                settled = true;
            }
            if (reports == null)
            {
                // The lists are walked outside the lock. settled is already true, so Then and
                // OnFail now run callbacks directly and no longer add to these lists.
                onSuccess.ForEach(action => action());
            }
            else
            {
                onFailure.ForEach(action => action(reports));
            }
        }
    }
}
