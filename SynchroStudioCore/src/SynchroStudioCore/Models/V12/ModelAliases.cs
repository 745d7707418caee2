// The older (Delphi-port) names of the model classes, pointed at the program's classes.
global using TBaseClass = SynchroStudioCore.Models.V12.Core.BaseClass;
