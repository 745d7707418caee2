/*
 * Wraps delegates as a WPF ICommand, with an optional parameterless or parameter-taking action and
 * predicate. Every shorter constructor forwards to the four-argument one and leaves the unused
 * delegates null. Execute runs the action and turns its failures into a log entry and a message
 * box, so exceptions from the action do not reach the caller.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using log4net;
using SynchroStudio.Common;

namespace SynchroStudio.Commands;

public class RelayCommand : ICommand
{
    private readonly Func<bool> _canExecute;
    private readonly Func<object, bool> _canExecuteWithParameter;
    private readonly Action _execute;
    private readonly Action<object> _executeWithParameter;

    public RelayCommand(Action execute)
        : this(execute, (Func<bool>)null)
    {
    }

    public RelayCommand(Action<object> executeWithParameter)
        : this(null, executeWithParameter)
    {
    }

    public RelayCommand(Action execute, Action<object> executeWithParameter)
        : this(execute, executeWithParameter, null, null)
    {
    }

    public RelayCommand(Action execute, Func<bool> canExecute)
        : this(execute, null, canExecute, null)
    {
    }

    public RelayCommand(Action<object> executeWithParameter, Func<bool> canExecute)
        : this(null, executeWithParameter, canExecute, null)
    {
    }

    public RelayCommand(Action<object> executeWithParameter, Func<object, bool> canExecuteWithParameter)
        : this(null, executeWithParameter, null, canExecuteWithParameter)
    {
    }

    public RelayCommand(Action execute, Action<object> executeWithParameter, Func<bool> canExecute,
        Func<object, bool> canExecuteWithParameter)
    {
        _execute = execute;
        _executeWithParameter = executeWithParameter;

        _canExecute = canExecute;
        _canExecuteWithParameter = canExecuteWithParameter;
    }

    public bool CanExecute(object parameter)
    {
        // The ?? binds looser than ||, so the parameterless predicate decides whenever it is set.
        // Otherwise the parameter predicate decides, and with neither predicate the command is
        // enabled. For example, with only canExecuteWithParameter = p => p != null,
        // CanExecute(null) gives false.
        return _canExecute?.Invoke() ?? _canExecuteWithParameter == null || _canExecuteWithParameter(parameter);
    }

    public void Execute(object parameter)
    {
        try
        {
            // The parameterless action takes precedence, so the parameter is ignored when both are
            // set; with neither action nothing happens.
            if (_execute != null) _execute();
            else if (_executeWithParameter != null) _executeWithParameter(parameter);
        }
        catch (FormatException)
        {
            var logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
            logger.Info("TripGen - Data format was incorrect");
            MessageBox.Show("Data format was incorrect, please try again or contact Synchro support team.");
        }
        catch (ArgumentNullException)
        {
            var logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
            logger.Info("TripGen - ITE did not return any data");
            MessageBox.Show("ITE did not return any data, please try again or contact Synchro support team.");
        }
        catch (Exception ex)
        {
            // Any other exception is logged as fatal and handed to the application's exception
            // dump before the generic support message is shown.
            var logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
            logger.Fatal("TripGen Unhandled Exception");
            ((App)Application.Current).Application_DumpException(ex);
            MessageBox.Show(SynchroStudioCore.Common.Constants.CommonConstants.SynchroTripGenerationSupportMessage);
        }
    }

    public event EventHandler CanExecuteChanged
    {
        // Requery is tied to WPF's CommandManager, so bound controls re-evaluate CanExecute on its
        // RequerySuggested events rather than on notifications raised by this class.
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }
}
