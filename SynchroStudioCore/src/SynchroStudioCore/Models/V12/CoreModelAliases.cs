// The older (Delphi-port) names of the network model classes, pointed at the program's classes.
// The V10 legacy TCApproach keeps its own class in SynchroStudioCore.Models.V10.
global using TCNetwork = SynchroStudioCore.Models.V12.Core.CoreNetwork;
global using TCNode = SynchroStudioCore.Models.V12.Core.CoreNode;
global using TCIntersection = SynchroStudioCore.Models.V12.Core.CoreIntersection;
global using TCSignal = SynchroStudioCore.Models.V12.Core.CoreSignal;
global using TCUnsig = SynchroStudioCore.Models.V12.Core.CoreUnsig;
global using TCBend = SynchroStudioCore.Models.V12.Core.CoreBend;
global using TCApproach = SynchroStudioCore.Models.V12.Core.CoreApproach;
global using TCLaneGroup = SynchroStudioCore.Models.V12.Core.CoreLaneGroup;
global using TCTimePlan = SynchroStudioCore.Models.V12.Core.CoreTimePlan;
global using TCPhase = SynchroStudioCore.Models.V12.Core.CorePhase;
global using TCDetectTemplate = SynchroStudioCore.Models.V12.Core.CoreDetectTemplate;
