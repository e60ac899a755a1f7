/*
 * Records analytics events about targeted content and driver or self-update installs, posting each
 * one from a background task to the native TCSaveInformation function taken from the injected
 * NativeMethodAccessor. The public Collect methods map their arguments to a ContentType and hand
 * off to one of two private senders. Click events build a single click record and presentation
 * events build a single presentation record, and both end in SendCollectedInformation. Click
 * events also keep a bitmask of install termination reasons in the TerminateReason value under the
 * local-machine GFExperience key: each cancellation or failure ORs in its bit, and a successful
 * driver install reports one follow-up click per stored bit and then deletes the value. Tasks run
 * in no set order, and their exceptions are logged rather than returned to callers.
 */
namespace NVIDIA.UpdateService.Analytics
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using NVIDIA.UpdateService.Backend;
    using Touchstone.Infrastructure.Registry;
    using log4net;

    public sealed class TargetedContent : ITargetedContent
    {
        private const string GfExperienceRegistryKeyPath = @"Software\NVIDIA Corporation\Global\GFExperience";
        /// <summary>
        /// Name of the DWORD value that holds the accumulated InstallationTerminateReason flags.
        /// HandleInstallationTerminate writes it, and HandleInstallSuccess reads it and then
        /// deletes it.
        /// </summary>
        private const string InstallTerminateRegKey = "TerminateReason";

        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static, so every TargetedContent instance reads and writes the same registry value.
        /// </summary>
        private static readonly IRegistryService RegistryService = new RegistryService();
        /// <summary>
        /// Static, so the read-modify-write of the stored reasons is serialized across all
        /// instances and tasks, not just within one object.
        /// </summary>
        private static readonly object TerminateReasonLock = new object();

        /// <summary>
        /// Source of the TCSaveInformation delegate. Load throws EntryPointNotFoundException if
        /// that delegate was never registered, and the task's catch block logs the exception.
        /// </summary>
        private readonly NativeMethodAccessor _nativeMethod;

        public TargetedContent(NativeMethodAccessor methods)
        {
            _nativeMethod = methods;
        }

        public void CollectInitiatedInstallation(string url, bool isSelfUpdate = false)
        {
            // Neither started type has a case in HandleInstallationTerminate's switch, so starting
            // an install only sends the click and leaves the stored reasons unchanged.
            var type = isSelfUpdate ? ContentType.StartedSelfUpdate : ContentType.StartedDriverInstall;
            SendContentClickInformation(type, url);
        }

        public void CollectSuccessfulInstallation(string url, bool isSelfUpdate = false)
        {
            // Only SuccessfulDriverInstall triggers the retained-user report and clears the stored
            // reasons. SuccessfulSelfUpdate is sent as a click and otherwise has no effect.
            var type = isSelfUpdate ? ContentType.SuccessfulSelfUpdate : ContentType.SuccessfulDriverInstall;
            SendContentClickInformation(type, url);
        }

        /// <summary>
        /// Collects the cancelled driver installation.
        /// </summary>
        /// <param name="url">The URL.</param>
        public void CollectCancelledDriverInstallation(string url)
        {
            // This type is stored under the InstallCancelled bit, so a later successful driver
            // install reports UserRetainedWasCancel.
            SendContentClickInformation(ContentType.CancelledDriverInstall, url);
        }

        public void CollectElementClick(ContentType contentType, string elementName = null)
        {
            // A null name becomes an empty string, so calls through this method never reach the
            // null-url skip in SendContentClickInformation.
            SendContentClickInformation(contentType, elementName ?? string.Empty);
        }

        public void CollectElementsPresentationInformation(ContentType contentType, int seconds, string url = null)
        {
            // When url is null, the content type's name is used in its place, so the record is
            // always sent. The presentation record itself holds only the type id, the seconds and
            // a count of 1.
            SendContentPresentationInformation(contentType, url ?? contentType.ToString(), seconds);
        }

        private void SendContentClickInformation(ContentType type, string url)
        {
            // The caller returns at once, and two calls may reach the backend or the registry in
            // either order.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (url == null)
                    {
                        Logger.WarnFormat(@"{0} doesn't contain url, skipping collect information", type);
                        return;
                    }

                    // Each call counts as one click, and the enum value becomes the backend id, so
                    // a type whose numeric value is 0 is dropped by SendCollectedInformation.
                    var clickInfo = new TargetedContentClickInfo { Id = (int)type, TotalClicks = 1, ClickedUrl = url };
                    SendCollectedInformation(clickInfo, default(TargetedContentPresentationInfo));
                    // Every click type goes through here, so a type that is neither a successful
                    // driver install nor a listed failure reaches HandleInstallationTerminate and
                    // writes nothing. One task at a time reads and writes the stored reasons.
                    lock (TerminateReasonLock)
                    {
                        HandleInstallerTarconData(type);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(@"There was an error while collecting click information or while sending data to TCSaveInformation backend API!: {0}", ex);
                }
            });
        }

        private void SendContentPresentationInformation(ContentType type, string elementName, int seconds)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    if (elementName == null)
                    {
                        Logger.WarnFormat(@"{0} doesn't contain elementName, skipping collect information", type);
                        return;
                    }

                    var presentationInfo = new TargetedContentPresentationInfo { Id = (int)type, TotalSeconds = seconds, TotalCount = 1 };
                    SendCollectedInformation(default(TargetedContentClickInfo), presentationInfo);
                }
                catch (Exception ex)
                {
                    Logger.Error(@"There was an error while collecting presentation information or while sending data to TCSaveInformation backend API!: {0}", ex);
                }
            });
        }

        /// <summary>
        /// Sends at most one record: the click record when its Id is non-zero, otherwise the
        /// presentation record, each as a one-element array passed with its length. When both Ids
        /// are 0, the native function is neither loaded nor called. For example, a click with Id 5
        /// yields TCSaveInformation([], 0, [click], 1), whatever presentation record is passed.
        /// </summary>
        public void SendCollectedInformation(TargetedContentClickInfo clickInfo, TargetedContentPresentationInfo presentationInfo)
        {
            if (clickInfo.Id != 0 || presentationInfo.Id != 0)
            {
                var clickInfoToSend = new List<TargetedContentClickInfo>();
                var presentationInfoToSend = new List<TargetedContentPresentationInfo>();

                if (clickInfo.Id != 0)
                {
                    clickInfoToSend.Add(clickInfo);
                }
                else if (presentationInfo.Id != 0)
                {
                    presentationInfoToSend.Add(presentationInfo);
                }

                // The delegate is loaded on every call, so a missing entry throws
                // EntryPointNotFoundException here rather than at construction.
                var method = _nativeMethod.Load<NativeMethodSignature.TCSaveInformation>();
                method(presentationInfoToSend.ToArray(), (uint)presentationInfoToSend.Count, clickInfoToSend.ToArray(), (uint)clickInfoToSend.Count);
            }
        }

        private void HandleInstallerTarconData(ContentType type)
        {
            // A successful driver install consumes the stored reasons. Every other type goes to
            // HandleInstallationTerminate, which ignores any type outside its switch.
            if (type == ContentType.SuccessfulDriverInstall)
                HandleInstallSuccess();
            else
                HandleInstallationTerminate(type);
        }

        private void HandleInstallSuccess()
        {
            // If the key cannot be opened, nothing is reported and the stored value remains for
            // the next successful install.
            var featuresRegKey = RegistryService.Open(RegistryLocation.LocalMachine, GfExperienceRegistryKeyPath, false);
            if (!featuresRegKey.IsOpened)
            {
                Logger.ErrorFormat("Feature regKey {0} could not be opened", GfExperienceRegistryKeyPath);
                return;
            }

            InstallationTerminateReason terminatedReason;
            if (featuresRegKey.Read(InstallTerminateRegKey, out terminatedReason))
            {
                Logger.ErrorFormat("Found Regkey-{0}. value={1}", InstallTerminateRegKey, terminatedReason);
            }

            // Each flag is checked independently and yields one follow-up click. A value holding
            // InstallCancelled and UacAccessDenied posts both UserRetainedWasCancel and
            // UserRetainedWasUacDenied. These clicks run as new tasks that wait for the same lock,
            // which this thread holds until the method returns.
            if ((terminatedReason & InstallationTerminateReason.InstallCancelled) == InstallationTerminateReason.InstallCancelled)
            {
                CollectElementClick(ContentType.UserRetainedWasCancel);
            }

            if ((terminatedReason & InstallationTerminateReason.EmailRegistrationCancelled) == InstallationTerminateReason.EmailRegistrationCancelled)
            {
                CollectElementClick(ContentType.UserRetainedWasEmailCancel);
            }

            if ((terminatedReason & InstallationTerminateReason.UacAccessDenied) == InstallationTerminateReason.UacAccessDenied)
            {
                CollectElementClick(ContentType.UserRetainedWasUacDenied);
            }

            if ((terminatedReason & InstallationTerminateReason.InstallFail) == InstallationTerminateReason.InstallFail)
            {
                CollectElementClick(ContentType.UserRetainedWasFailed);
            }

            if ((terminatedReason & InstallationTerminateReason.ErrorCheckInstallWait) == InstallationTerminateReason.ErrorCheckInstallWait)
            {
                CollectElementClick(ContentType.UserRetainedWasCheckInstallWait);
            }

            if ((terminatedReason & InstallationTerminateReason.PreInstallCheckFail) == InstallationTerminateReason.PreInstallCheckFail)
            {
                CollectElementClick(ContentType.UserRetainedWasPreInstallCheckFail);
            }

            if ((terminatedReason & InstallationTerminateReason.ErrorInstallCheckFail) == InstallationTerminateReason.ErrorInstallCheckFail)
            {
                CollectElementClick(ContentType.UserRetainedWasInstallCheckFail);
            }

            if ((terminatedReason & InstallationTerminateReason.ExtractionFailByUnknownReason) == InstallationTerminateReason.ExtractionFailByUnknownReason)
            {
                CollectElementClick(ContentType.UserRetainedWasFailedExtractionUnknown);
            }

            if ((terminatedReason & InstallationTerminateReason.ExtractionFailByMemory) == InstallationTerminateReason.ExtractionFailByMemory)
            {
                CollectElementClick(ContentType.UserRetainedWasFailedByMemory);
            }

            // The value is deleted after all follow-ups are queued, so each stored reason is
            // reported once and the next failure starts a fresh bitmask.
            featuresRegKey.Delete(InstallTerminateRegKey);
            featuresRegKey.Dispose();
        }

        private void HandleInstallationTerminate(ContentType contentType)
        {
            // Starts at zero. At most one case below matches, and it sets a single flag for the
            // incoming type.
            var terminatedReason = (InstallationTerminateReason)0;

            Logger.ErrorFormat("HandleInstallationTerminate contentType={0}", contentType);

            switch (contentType)
            {
                case ContentType.UacElevationDenied:
                    terminatedReason |= InstallationTerminateReason.UacAccessDenied;
                    break;
                case ContentType.CancelledDriverInstall:
                    terminatedReason |= InstallationTerminateReason.InstallCancelled;
                    break;
                case ContentType.EmailCancel:
                    terminatedReason |= InstallationTerminateReason.EmailRegistrationCancelled;
                    break;
                case ContentType.ErrorCheckInstallWait:
                    terminatedReason |= InstallationTerminateReason.ErrorCheckInstallWait;
                    break;
                case ContentType.ErrorInstallFail:
                    terminatedReason |= InstallationTerminateReason.InstallFail;
                    break;
                case ContentType.ErrorPreInstallCheckFail:
                    terminatedReason |= InstallationTerminateReason.PreInstallCheckFail;
                    break;
                case ContentType.ErrorInstallCheckFail:
                    terminatedReason |= InstallationTerminateReason.ErrorInstallCheckFail;
                    break;
                case ContentType.ExtractionFailByMemory:
                    terminatedReason |= InstallationTerminateReason.ExtractionFailByMemory;
                    break;
                case ContentType.ExtractionFailByUnknownReason:
                    terminatedReason |= InstallationTerminateReason.ExtractionFailByUnknownReason;
                    break;
            }

            // Zero means the type had no matching case, so the key is never opened.
            if (terminatedReason != 0)
            {
                InstallationTerminateReason oldReason;

                var featuresRegKey = RegistryService.Open(RegistryLocation.LocalMachine, GfExperienceRegistryKeyPath, false);
                if (!featuresRegKey.IsOpened)
                {
                    Logger.ErrorFormat("Feature regKey {0} could not be opened", GfExperienceRegistryKeyPath);
                    return;
                }

                if (featuresRegKey.Read(InstallTerminateRegKey, out oldReason))
                {
                    Logger.InfoFormat("Found Regkey-{0}. old ={1} value={2}", InstallTerminateRegKey, oldReason, terminatedReason);
                    // Merging keeps the earlier reasons. A stored InstallCancelled plus a new
                    // InstallFail is written back as both flags, so a later success reports two
                    // follow-up clicks.
                    terminatedReason |= oldReason;
                }

                Logger.WarnFormat("Update regkey {0} value={1}", InstallTerminateRegKey, terminatedReason);

                featuresRegKey.WriteDword(InstallTerminateRegKey, (int)terminatedReason);
                featuresRegKey.Dispose();
            }
        }
    }
}
