// Type names of the legacy (V10) records. The converter copies these fields to and from the program's model
// without conversion, so they name the program's types: the controller type is ControlTypeEnum (one byte), the
// data list order a byte and the reported timing (fixed or actuated) the program's string.
global using SIM_PlanControlTypeEnum = SynchroStudioCore.Common.SupportClasses.ControlTypeEnum;
global using sListByEnum = System.Byte;
global using SIM_ReportType_FixedActuated = System.String;
