// The control schemes name ControlScheme's sensitivity delegate without its class.
global using SensitivityHandler = ControlScheme.SensitivityHandler;
