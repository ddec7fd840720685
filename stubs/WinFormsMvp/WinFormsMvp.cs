// Stand-in for WinFormsMvp (WinFormsMvp, .Forms, .Binder, .Messaging, .Unity), which no registry
// serves: only the members the program calls. A view creates its presenter from its
// [PresenterBinding] while it is constructed, before Load, through PresenterBinder.Factory; the
// message bus delivers synchronously on the sender's thread, by message type and token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Unity;
using Unity.Resolution;
using WinFormsMvp.Binder;
using WinFormsMvp.Messaging;

namespace WinFormsMvp
{
    public interface IView
    {
        event EventHandler Load;
    }

    public interface IView<TModel> : IView
    {
        TModel Model { get; set; }
    }

    public abstract class Presenter<TView> where TView : class, IView
    {
        protected Presenter(TView view)
        {
            View = view;
        }

        public TView View { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class PresenterBindingAttribute : Attribute
    {
        public PresenterBindingAttribute(Type presenterType)
        {
            PresenterType = presenterType;
        }

        public Type PresenterType { get; private set; }
    }
}

namespace WinFormsMvp.Forms
{
    public class MvpForm<TModel> : Form, IView<TModel>
    {
        private readonly IList<object> _presenters;

        public MvpForm()
        {
            _presenters = PresenterBinder.Bind(this);
        }

        public TModel Model { get; set; }
    }

    public class MvpUserControl<TModel> : UserControl, IView<TModel>
    {
        private readonly IList<object> _presenters;

        public MvpUserControl()
        {
            _presenters = PresenterBinder.Bind(this);
        }

        public TModel Model { get; set; }
    }
}

namespace WinFormsMvp.Binder
{
    public interface IPresenterFactory
    {
        object Create(Type presenterType, IView view);
    }

    public static class PresenterBinder
    {
        private static readonly IMessageBus Bus = new MessageRouter();
        private static readonly IApplicationStateStore State = new ApplicationStateStore();

        public static IPresenterFactory Factory { get; set; }

        public static IMessageBus MessageBus
        {
            get { return Bus; }
        }

        public static IApplicationStateStore ApplicationState
        {
            get { return State; }
        }

        /// <summary>
        /// Creates the presenters named by the view's [PresenterBinding] attributes.
        /// </summary>
        public static IList<object> Bind(IView view)
        {
            var bindings = (PresenterBindingAttribute[])view.GetType().GetCustomAttributes(typeof(PresenterBindingAttribute), true);
            if (bindings.Length > 0 && Factory == null)
            {
                throw new InvalidOperationException("PresenterBinder.Factory must be set before a view is created.");
            }

            return bindings.Select(binding => Factory.Create(binding.PresenterType, view)).ToList();
        }
    }

    public interface IApplicationStateStore
    {
        void AddItem<T>(string key, T item);
        T GetItem<T>(string key);
        bool HasItem(string key);
        void RemoveItem<T>(string key);
    }

    /// <summary>
    /// Items shared by the presenters, by key.
    /// </summary>
    public class ApplicationStateStore : IApplicationStateStore
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        public void AddItem<T>(string key, T item)
        {
            lock (_items)
            {
                _items[key] = item;
            }
        }

        public T GetItem<T>(string key)
        {
            lock (_items)
            {
                object item;
                return _items.TryGetValue(key, out item) && item is T ? (T)item : default(T);
            }
        }

        public bool HasItem(string key)
        {
            lock (_items)
            {
                return _items.ContainsKey(key);
            }
        }

        public void RemoveItem<T>(string key)
        {
            lock (_items)
            {
                _items.Remove(key);
            }
        }
    }
}

namespace WinFormsMvp.Messaging
{
    public class GenericMessage<T>
    {
        public GenericMessage(T content)
        {
            Content = content;
        }

        /// <summary>
        /// This stub drops the sender here, and the target in the constructor below, so a message
        /// keeps only its Content, unlike the library's GenericMessage, whose base message keeps
        /// Sender and Target for receivers to read.
        /// </summary>
        public GenericMessage(object sender, T content) : this(content)
        {
        }

        public GenericMessage(object sender, object target, T content) : this(content)
        {
        }

        public T Content { get; private set; }
    }

    public interface IMessageBus
    {
        void Register<TMessage>(object recipient, object token, Action<TMessage> action);
        void Send<TMessage>(TMessage message, object token);
        void Unregister<TMessage>(object recipient, object token);
    }

    /// <summary>
    /// Delivers a message to every action registered for its type and an equal token, on the
    /// sender's thread. Actions may register, send or unregister while a message is delivered.
    /// </summary>
    public class MessageRouter : IMessageBus
    {
        private class Registration
        {
            public Type MessageType;
            public object Recipient;
            public object Token;
            public Action<object> Action;
        }

        private readonly List<Registration> _registrations = new List<Registration>();

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            lock (_registrations)
            {
                _registrations.Add(new Registration
                {
                    MessageType = typeof(TMessage),
                    Recipient = recipient,
                    Token = token,
                    Action = message => action((TMessage)message)
                });
            }
        }

        public void Send<TMessage>(TMessage message, object token)
        {
            List<Registration> receivers;
            lock (_registrations)
            {
                receivers = _registrations.Where(r => r.MessageType.IsInstanceOfType(message) && Equals(r.Token, token)).ToList();
            }

            foreach (var receiver in receivers)
            {
                receiver.Action(message);
            }
        }

        public void Unregister<TMessage>(object recipient, object token)
        {
            lock (_registrations)
            {
                _registrations.RemoveAll(r => r.MessageType == typeof(TMessage) && r.Recipient == recipient && Equals(r.Token, token));
            }
        }
    }
}

namespace WinFormsMvp.Unity
{
    /// <summary>
    /// Builds presenters from the container, handing the view to the constructor parameter
    /// named "view".
    /// </summary>
    public class UnityPresenterFactory : IPresenterFactory
    {
        private readonly IUnityContainer _container;

        public UnityPresenterFactory(IUnityContainer container)
        {
            _container = container;
        }

        public object Create(Type presenterType, IView view)
        {
            return _container.Resolve(presenterType, new ParameterOverride("view", view));
        }
    }
}
