// The older (Delphi-port) name of the ATMS integration model, used by the notification thread.
global using TATMSIntegration = SynchroStudioCore.Synchro.Models.SynATMSIntegration;
