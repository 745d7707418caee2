/*
 * Checks the session's error log through its interface. Three entries of different kinds are
 * added, and each one raises ErrorAdded once. They are read back per type in their formatted text,
 * then cleared first by type and then by session.
 */
using System.Collections.Generic;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Start
{
    public class AppValidationHandlerTests
    {
        // The session's error log (SynchroProjectModel.ErrorLog), used the way the windows and models call it.
        [Fact]
        public void Log_keeps_messages_per_type_and_session_and_announces_them()
        {
            IAppValidationHandler log = new AppValidationHandler("Synchro") { ProjectSessionId = "s1" };
            List<AppErrorModel> added = new List<AppErrorModel>();
            // Every ErrorAdded argument is collected, so the count of three below shows that each
            // Add call announces exactly one entry.
            log.ErrorAdded += added.Add;

            log.AddError("Save", "x.syn can not be renamed");
            log.AddLogForPhase("SIM_ERROR_LOG 501", 0, "Non-zero split in data file for unused phase", 12, 3, string.Empty);
            log.AddLogForLaneGroup("Warning", 102, "Turning Volume entered with no turning or shared lane.", 5, 2, DirectionEnum.LN_LEFT_TURN);

            Assert.Equal(3, added.Count);
            Assert.Equal(new[] { "x.syn can not be renamed" }, log.GetErrors("Save"));
            // Phase entries are formatted as node, then phase, then message, so node 12 and phase
            // 3 give "Node 12: Phase 3: …".
            Assert.Equal("Node 12: Phase 3: Non-zero split in data file for unused phase", Assert.Single(log.GetErrors("SIM_ERROR_LOG 501")));
            // Lane-group entries put the code in brackets first, then the node, the approach and
            // the direction's enum name.
            Assert.Equal("[102] Node 5: Approach 2, LN_LEFT_TURN: Turning Volume entered with no turning or shared lane.", Assert.Single(log.GetErrors("Warning")));
            // The entries are filed under session s1, so another session id returns none.
            Assert.Empty(log.GetErrorsPerProjectSession("s2"));

            log.ClearErrors("Save");
            Assert.Empty(log.GetErrors("Save"));
            // Clearing one type leaves the other two entries, so the log still has errors until
            // the whole session is cleared.
            Assert.True(log.HasErrors());
            log.ClearErrorsPerProjectSession("s1");
            Assert.False(log.HasErrors());
        }
    }
}
