// The older (Delphi-port) names of the Synchro model classes, pointed at the program's classes.
global using TSNetwork = SynchroStudioCore.Synchro.SynNetwork;
global using TSSignal = SynchroStudioCore.Synchro.SynSignal;
global using TSApproach = SynchroStudioCore.Synchro.SynApproach;
global using TSLaneGroup = SynchroStudioCore.Synchro.SynLaneGroup;
global using TSTimePlan = SynchroStudioCore.Synchro.SynTimePlan;
global using TSPhase = SynchroStudioCore.Synchro.SynPhase;
