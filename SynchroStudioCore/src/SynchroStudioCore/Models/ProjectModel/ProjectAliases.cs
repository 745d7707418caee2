// The older (Delphi-port) name of the project class, pointed at the program's class (TCProject.cs is an older version).
global using TCProject = SynchroStudioCore.Models.V12.Core.CoreProject;
global using TSProject = SynchroStudioCore.Synchro.SynProject;
