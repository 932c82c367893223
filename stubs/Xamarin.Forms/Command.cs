// Stand-in for Xamarin.Forms (Command, Command<T>), written for this project.
using System;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Command : ICommand
    {
        readonly Action<object> execute;

        public Command(Action<object> execute) { this.execute = execute ?? throw new ArgumentNullException(nameof(execute)); }

        public Command(Action execute) : this(execute == null ? null : new Action<object>(_ => execute())) { }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public virtual bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            if (CanExecute(parameter)) execute(parameter);
        }
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o => execute((T)o))
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));
        }

        /// <summary>A parameter that cannot be a T (wrong type, or null for a value type) cannot execute.</summary>
        public override bool CanExecute(object parameter)
            => parameter == null ? !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null : parameter is T;
    }
}
