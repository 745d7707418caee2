/*
 * Holds the text of confirmation prompts and a short id string for each, both keyed by the
 * ConfirmationMessage enum, plus one fixed notice about locked timings. Both dictionaries are
 * built once, when the class is first used, and are exposed only as read-only views.
 */
using System.Collections.Generic;

namespace SynchroStudioCore.Common.Constants
{
    public enum ConfirmationMessage
    {
        DetectorPhaseChangeMessage,
        DetectorTemplateReplaceMessage
    }

    public static class MessageConstants
    {
        /// <summary>
        /// Has an entry for every ConfirmationMessage member; a new member without an entry here
        /// makes an indexer lookup throw KeyNotFoundException.
        /// </summary>
        public static readonly IReadOnlyDictionary<ConfirmationMessage, string> ConfirmationMessages
            = new Dictionary<ConfirmationMessage, string>()
            {
                {
                    ConfirmationMessage.DetectorPhaseChangeMessage,
                    "Detector Phase is not normally overridden.\n" +
                    "To change the phase for this movement, use the Permitted or Protected Phase row.\n" +
                    "Normally this field is only used for movements served by 2 or more phases.\n" +
                    "Press OK to continue."
                },
                {
                    ConfirmationMessage.DetectorTemplateReplaceMessage,
                    "A Detector Template with this name exists.\nClick OK to replace."
                }
            };

        /// <summary>
        /// Must carry the same keys as ConfirmationMessages, so a prompt and its id can both be
        /// looked up from one enum value.
        /// </summary>
        public static readonly IReadOnlyDictionary<ConfirmationMessage, string> ConfirmationMessageDontAskIds
            = new Dictionary<ConfirmationMessage, string>()
            {
                {
                    ConfirmationMessage.DetectorPhaseChangeMessage, "ExtendPhase"
                },
                {
                    ConfirmationMessage.DetectorTemplateReplaceMessage, "TempReplace"
                }
            };

        public static readonly string TimingsLockedMessage =
            "One or more selected intersections have locked timings; " +
            "cycle length changes were not applied to those intersections.";
    }
}
