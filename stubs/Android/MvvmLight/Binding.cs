// Stand-in for MvvmLight's Android data binding (GalaSoft.MvvmLight.Helpers in GalaSoft.MvvmLight.Platform for MonoAndroid: Binding, SetBinding, SetCommand), written for the myDepartures app on the stand-in phone; not the real library.
// The rest of MvvmLight comes from the MvvmLightLibs package.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Helpers
{
    /// <summary>
    /// Imitates MvvmLight's Android binding. A Binding follows a source property path and listens
    /// to PropertyChanged on each object along it, re-subscribing after every change, then pushes
    /// the value to a target path or runs WhenSourceChanges callbacks. TwoWay also listens to a
    /// change event on the target view and writes the value back. Values cross only through the
    /// fixed conversion in Convert, since this stub has none of the library's ConvertSourceToTarget
    /// and ConvertTargetToSource converters.
    /// </summary>
    public enum BindingMode
    {
        Default = 0,
        OneTime = 1,
        OneWay = 2,
        TwoWay = 3
    }

    public abstract partial class Binding
    {
        public BindingMode Mode { get; protected set; }

        public abstract void Detach();

        public abstract void ForceUpdateValueFromSourceToTarget();

        public abstract void ForceUpdateValueFromTargetToSource();
    }

    // Follows a property path such as Vm.TmpWidgetData.SearchStringDeparture, listening to
    // PropertyChanged at every level; a TwoWay binding also listens to the target view's change
    // event (TextChanged for Text, CheckedChange for Checked).
    public partial class Binding<TSource, TTarget> : Binding
    {
        readonly PropertyPath source;
        readonly PropertyPath target;
        readonly TSource fallbackValue;
        readonly TSource targetNullValue;
        readonly List<Action> sourceCallbacks = new List<Action>();
        (object Owner, EventInfo Event, Delegate Handler) targetEvent;
        bool updating;
        bool detached;

        internal Binding(LambdaExpression sourceExpression, LambdaExpression targetExpression, BindingMode mode, TSource fallbackValue, TSource targetNullValue)
        {
            source = new PropertyPath(sourceExpression, SourceChanged);
            target = targetExpression == null ? null : new PropertyPath(targetExpression, null);
            Mode = mode;
            this.fallbackValue = fallbackValue;
            this.targetNullValue = targetNullValue;
            if (mode != BindingMode.OneTime)
            {
                source.Listen();
            }
            if (target != null)
            {
                ForceUpdateValueFromSourceToTarget();
                if (mode == BindingMode.TwoWay)
                {
                    ListenToTarget();
                }
            }
        }

        public Binding<TSource, TTarget> WhenSourceChanges(Action callback)
        {
            if (target != null)
            {
                throw new InvalidOperationException("You cannot set both the targetPropertyExpression and call WhenSourceChanges");
            }
            sourceCallbacks.Add(callback);
            callback();
            return this;
        }

        public override void Detach()
        {
            detached = true;
            source.Unlisten();
            if (targetEvent.Event != null)
            {
                targetEvent.Event.RemoveEventHandler(targetEvent.Owner, targetEvent.Handler);
                targetEvent = default;
            }
            sourceCallbacks.Clear();
        }

        public override void ForceUpdateValueFromSourceToTarget()
        {
            if (target == null || updating)
            {
                return;
            }
            updating = true;
            try
            {
                TSource value = source.TryGetValue(out var raw) ? (raw == null ? targetNullValue : (TSource)raw) : fallbackValue;
                target.SetValue(Convert<TTarget>(value));
            }
            finally
            {
                updating = false;
            }
        }

        public override void ForceUpdateValueFromTargetToSource()
        {
            if (target == null || updating || !target.TryGetValue(out var value))
            {
                return;
            }
            updating = true;
            try
            {
                source.SetValue(Convert<TSource>(value));
            }
            finally
            {
                updating = false;
            }
        }

        void SourceChanged()
        {
            if (detached)
            {
                return;
            }
            ForceUpdateValueFromSourceToTarget();
            foreach (var callback in sourceCallbacks.ToArray())
            {
                callback();
            }
        }

        void ListenToTarget()
        {
            var owner = target.Owner();
            if (owner == null)
            {
                return;
            }
            var name = target.LastMember.Name;
            var eventName = name == "Text" ? "TextChanged" : name == "Checked" ? "CheckedChange" : name + "Changed";
            var info = owner.GetType().GetEvent(eventName);
            if (info != null)
            {
                var handler = EventHandlers.Create(info.EventHandlerType, ForceUpdateValueFromTargetToSource);
                info.AddEventHandler(owner, handler);
                targetEvent = (owner, info, handler);
            }
        }

        static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default;
            }
            if (value is T same)
            {
                return same;
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)value.ToString();
            }
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // With no user converter, values change type by plain culture-aware ChangeType, so a
            // text such as "abc" bound to an int throws instead of passing through a converter the
            // app could supply in the library.
            return (T)System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    public static partial class Extensions
    {
        public static Binding<TSource, TSource> SetBinding<TSource>(this object source, Expression<Func<TSource>> sourcePropertyExpression, BindingMode mode = BindingMode.Default, TSource fallbackValue = default, TSource targetNullValue = default) =>
            new Binding<TSource, TSource>(sourcePropertyExpression, null, mode, fallbackValue, targetNullValue);

        public static Binding<TSource, TTarget> SetBinding<TSource, TTarget>(this object source, Expression<Func<TSource>> sourcePropertyExpression, Expression<Func<TTarget>> targetPropertyExpression = null, BindingMode mode = BindingMode.Default, TSource fallbackValue = default, TSource targetNullValue = default) =>
            new Binding<TSource, TTarget>(sourcePropertyExpression, targetPropertyExpression, mode, fallbackValue, targetNullValue);

        // Runs the command from the named event when it can execute, and keeps the element's
        // Enabled property in step with CanExecute.
        public static void SetCommand(this object element, string eventName, ICommand command)
        {
            var type = element.GetType();
            var info = type.GetEvent(eventName) ?? throw new ArgumentException("Event not found: " + eventName, nameof(eventName));
            info.AddEventHandler(element, EventHandlers.Create(info.EventHandlerType, () =>
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }));
            var enabled = type.GetProperty("Enabled");
            if (enabled != null && enabled.CanWrite)
            {
                enabled.SetValue(element, command.CanExecute(null));
                command.CanExecuteChanged += (s, e) => enabled.SetValue(element, command.CanExecute(null));
            }
        }
    }

    static partial class EventHandlers
    {
        // A delegate of any void event-handler type that runs the action.
        public static Delegate Create(Type handlerType, Action action)
        {
            var parameters = handlerType.GetMethod("Invoke").GetParameters().Select(x => Expression.Parameter(x.ParameterType, x.Name)).ToArray();
            var body = Expression.Invoke(Expression.Constant(action), Array.Empty<Expression>());
            return Expression.Lambda(handlerType, body, parameters).Compile();
        }
    }

    // A chain of members from a root object; Listen subscribes PropertyChanged on every object of the chain.
    sealed partial class PropertyPath
    {
        readonly Func<object> root;
        readonly MemberInfo[] members;
        readonly Action changed;
        readonly List<(INotifyPropertyChanged Owner, PropertyChangedEventHandler Handler)> listeners =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

        public PropertyPath(LambdaExpression expression, Action changed)
        {
            this.changed = changed;
            var chain = new List<MemberInfo>();
            var node = expression.Body;
            while (node is UnaryExpression unary && node.NodeType == ExpressionType.Convert)
            {
                node = unary.Operand;
            }
            while (node is MemberExpression member)
            {
                chain.Insert(0, member.Member);
                node = member.Expression;
            }
            if (chain.Count == 0)
            {
                throw new ArgumentException("The binding expression must end in a property or field: " + expression, nameof(expression));
            }
            members = chain.ToArray();
            if (node == null)
            {
                root = () => null;
            }
            else if (node is ConstantExpression constant)
            {
                root = () => constant.Value;
            }
            else
            {
                root = Expression.Lambda<Func<object>>(Expression.Convert(node, typeof(object))).Compile();
            }
        }

        public MemberInfo LastMember => members[members.Length - 1];

        // The objects along the path; null from the first unreachable level on.
        object[] Resolve()
        {
            var objects = new object[members.Length];
            objects[0] = root();
            for (var i = 1; i < members.Length; i++)
            {
                if (objects[i - 1] == null && !IsStatic(members[i - 1]))
                {
                    break;
                }
                objects[i] = Get(members[i - 1], objects[i - 1]);
            }
            return objects;
        }

        public object Owner() => Resolve()[members.Length - 1];

        public bool TryGetValue(out object value)
        {
            var owner = Owner();
            if (owner == null && !IsStatic(LastMember))
            {
                value = null;
                return false;
            }
            value = Get(LastMember, owner);
            return true;
        }

        public void SetValue(object value)
        {
            var owner = Owner();
            if (owner == null && !IsStatic(LastMember))
            {
                return;
            }
            if (LastMember is PropertyInfo property)
            {
                property.SetValue(owner, value);
            }
            else
            {
                ((FieldInfo)LastMember).SetValue(owner, value);
            }
        }

        public void Listen()
        {
            Unlisten();
            var objects = Resolve();
            for (var i = 0; i < members.Length; i++)
            {
                if (objects[i] is INotifyPropertyChanged notifier)
                {
                    var name = members[i].Name;
                    PropertyChangedEventHandler handler = (sender, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                        {
                            Listen();
                            changed?.Invoke();
                        }
                    };
                    notifier.PropertyChanged += handler;
                    listeners.Add((notifier, handler));
                }
            }
        }

        public void Unlisten()
        {
            foreach (var listener in listeners)
            {
                listener.Owner.PropertyChanged -= listener.Handler;
            }
            listeners.Clear();
        }

        static bool IsStatic(MemberInfo member) =>
            member is PropertyInfo property ? property.GetMethod?.IsStatic == true : member is FieldInfo field && field.IsStatic;

        static object Get(MemberInfo member, object owner) =>
            member is PropertyInfo property ? property.GetValue(owner) : ((FieldInfo)member).GetValue(owner);
    }
}
