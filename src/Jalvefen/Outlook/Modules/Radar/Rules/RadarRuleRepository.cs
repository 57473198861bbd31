/*
 * Keeps the radar rules in memory. They are loaded on first use from DisplaySchedule.xml in the
 * user's home folder and written back by Save. The first load that finds the file also registers a
 * change watch once; when the file changes, the list is discarded, reloaded and RulesChanged is
 * raised. Save writes every rule under a Rules root and also raises RulesChanged. mSyncRoot
 * serializes loading, reloading and mutation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Platform;
using Jalvefen.Outlook.Radar.Common.Display;
using System.Xml.Linq;
using Jalvefen.SlickSchedule.Common.User;
using System.IO;
using System.Collections.Concurrent;

namespace Jalvefen.Outlook.Modules.Radar.Rules
{
    public class RadarRuleRepository : IRadarRuleRepository
    {
        private readonly string FileName = "DisplaySchedule.xml";
        private ILogger mLogger;
        private ILoggingService mLoggingService;
        private IFileSystem mFileSystem;
        private IUserProfileService mUserProfile;
        /// <summary>
        /// Null means not loaded yet; every access path loads the rules before using them.
        /// </summary>
        private SynchronizedCollection<RadarRule> mRules;
        /// <summary>
        /// Makes sure MonitorFileChanges is registered only once. If the file does not exist at
        /// first load, the watch waits until a later load finds it.
        /// </summary>
        private bool mNeedsToMonitorChanges = true;
        /// <summary>
        /// lock is reentrant on the same thread, so ExistingRulesCheck can call GetRules while a
        /// lock is already held.
        /// </summary>
        private object mSyncRoot = new object();
        public event EventHandler RulesChanged;

        public RadarRuleRepository(IUserProfileService userProfile, IFileSystem fileSystem, ILoggingService loggingService)
        {
            if (userProfile == null)
                throw new ArgumentNullException(nameof(userProfile));

            if (fileSystem == null)
                throw new ArgumentNullException(nameof(fileSystem));

            if (loggingService == null)
                throw new ArgumentNullException(nameof(loggingService));

            this.mUserProfile = userProfile;
            this.mFileSystem = fileSystem;
            this.mLoggingService = loggingService;

            this.mLogger = loggingService.GetLogger(nameof(RadarRuleRepository));
        }

        public IEnumerable<RadarRule> GetRules(bool includeDefault)
        {
            lock(this.mSyncRoot)
            {
                if (this.mRules == null)
                {
                    this.LoadRules();
                }

                // Returns the live collection, not a copy. The filtered branch's Where runs only
                // when enumerated, after the lock is released.
                if (includeDefault)
                    return mRules;
                else
                    return mRules.Where(x => x.IsDefault == false);
            }
        }

        private void OnFileChange(object sender, EventArgs e)
        {
            this.mLogger.Debug($"Windows notified of a change to {this.FileName}, reloading.");
            lock(this.mSyncRoot)
            {
                // Clearing first makes LoadRules build a new collection. RulesChanged is raised
                // while the lock is held, so other threads' repository calls wait until the
                // handlers return.
                this.mRules = null;
                LoadRules();
                this.OnRulesChanged();
            }
        }

        public IEnumerable<RadarRule> GetDefaultRules()
        {
            ExistingRulesCheck();
            return mRules.Where(x => x.IsDefault == true);
        }

        private void LoadRules()
        {
            var rulePath = GetRuleDocumentPath();
            this.mLogger.Debug($"Loading rules from {rulePath}");

            // Created before the try, so a failed load leaves an empty list, not null, and no
            // reload happens until the file changes.
            this.mRules = new SynchronizedCollection<RadarRule>();
            try
            {
                if (mFileSystem.FileExists(rulePath))
                {
                    if (this.mNeedsToMonitorChanges)
                    {
                        this.mNeedsToMonitorChanges = false;
                        this.mFileSystem.MonitorFileChanges(rulePath, OnFileChange);
                    }

                    using (var stream = mFileSystem.OpenRead(rulePath))
                    {
                        var doc = XDocument.Load(stream);
                        var rules = GetRules(doc);
                        foreach (var rule in rules)
                            this.mRules.Add(rule);
                    }
                }
                else
                    this.mLogger.Debug($"{rulePath} does not exist, skipping rule loading");
            }
            catch (Exception ex)
            {
                // Any read or parse failure is logged, and the rules added so far are kept.
                mLogger.Error(ex, "Unable to load rules.");
            }
        }

        private string GetRuleDocumentPath()
        {
            return Path.Combine(this.mUserProfile.HomeFolder, this.FileName);
        }

        private IEnumerable<RadarRule> GetRules(XDocument doc)
        {
            var retval = new List<RadarRule>();
            var rulesElement = doc.Element("Rules");
            var ruleElements = rulesElement?.Elements("Rule");
            foreach(var element in ruleElements)
            {
                var rule = new RadarRule(element, mLoggingService);
                // Invalid rules are dropped. Save writes only the loaded rules, so they are not
                // written back.
                if (rule.IsValid)
                    retval.Add(rule);
            }
            return retval;
        }

        /// <summary>
        /// Returns a rule for the display without adding it; the caller must pass it to AddRule.
        /// </summary>
        public RadarRule CreateRule(IRadarDisplay display)
        {
            if (display == null)
                throw new ArgumentNullException(nameof(display));

            ExistingRulesCheck();

            return new RadarRule
            {
                DisplayId = display.Id
            };
        }


        public void AddRule(RadarRule rule)
        {
            lock (this.mSyncRoot)
            {
                ExistingRulesCheck();
                this.mRules.Add(rule);
            }
        }

        public void DeleteRule(RadarRule rule)
        {
            lock (this.mSyncRoot)
            {
                ExistingRulesCheck();
                this.mRules.Remove(rule);
            }
        }

        public void Clear()
        {
            lock (this.mSyncRoot)
            {
                ExistingRulesCheck();
                this.mRules.Clear();
            }
        }

        public void Save()
        {
            lock (this.mSyncRoot)
            {
                ExistingRulesCheck();

                var rulePath = GetRuleDocumentPath();
                var doc = new XDocument();
                var root = new XElement("Rules");
                doc.Add(root);

                foreach(var rule in mRules)
                {
                    var child = rule.AsXml();
                    // Each rule serializes to its own document, and only its root element is moved
                    // under Rules.
                    root.Add(child.Root);
                }
                

                using (var stream = this.mFileSystem.OpenWrite(rulePath))
                    doc.Save(stream);
            }

            // Raised after the lock is released, so handlers can call back into the repository
            // from other threads.
            this.OnRulesChanged();
        }

        protected void OnRulesChanged()
        {
            this.RulesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ExistingRulesCheck()
        {
            // Used only for its side effect of loading the rules; the returned sequence is
            // ignored.
            if (this.mRules == null)
                this.GetRules(true);
        }
    }
}
