using System;
using System.Collections.Generic;
using System.Reflection;

// Written from their callers (the plug-ins' manifest, the workspace plug-in, the designers):
// the event broker that joins published events to subscribers by topic, and the command broker
// that routes a command name to the handler methods that the plug-ins mark for it.
namespace DrabeTix.Ide
{
	/// <summary>Event data with a payload and the topic it was published under.</summary>
	public class DataEventArgs<T> : EventArgs
	{
		public DataEventArgs(T data, string topic)
		{
			Data = data;
			Topic = topic;
		}

		public T Data { get; private set; }
		public string Topic { get; private set; }
	}

	/// <summary>Marks an event that the event broker hands to every subscriber of the same topic.</summary>
	[AttributeUsage(AttributeTargets.Event)]
	public class EventPublicationAttribute : Attribute
	{
		public EventPublicationAttribute(string topic) { Topic = topic; }
		public string Topic { get; private set; }
	}

	/// <summary>Marks a method that the event broker calls when an event of the topic is raised.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class EventSubscriptionAttribute : Attribute
	{
		public EventSubscriptionAttribute(string topic) { Topic = topic; }
		public string Topic { get; private set; }
	}

	/// <summary>The scope a command handler is meant for.</summary>
	public enum CommandHandlerType { Global, Local, Instance, IgnoreProject, OnClick, Other, Presenter }

	/// <summary>Marks a method that runs a command; a name ending in ".*" takes every command with that prefix.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class CommandHandlerAttribute : Attribute
	{
		public CommandHandlerAttribute(string command) : this(command, CommandHandlerType.Global) { }
		public CommandHandlerAttribute(string command, CommandHandlerType type) { Command = command; Type = type; }
		public string Command { get; private set; }
		public CommandHandlerType Type { get; private set; }
	}

	/// <summary>Marks a method that tells whether a command is enabled.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class CommandUIHandlerAttribute : CommandHandlerAttribute
	{
		public CommandUIHandlerAttribute(string command) : base(command) { }
		public CommandUIHandlerAttribute(string command, CommandHandlerType type) : base(command, type) { }
	}

	/// <summary>The command being run.</summary>
	public class CommandRoutedEventArgs : EventArgs
	{
		public CommandRoutedEventArgs(object command) { Command = command; }
		public object Command { get; private set; }
		public bool Handled { get; set; }
	}

	/// <summary>Asks the handlers of a command whether it is enabled.</summary>
	public class CommandUIEventArgs : CommandRoutedEventArgs
	{
		public CommandUIEventArgs(object command) : base(command) { }
		public bool Enabled { get; set; }
	}

	/// <summary>Joins the published events of the registered plug-ins to their subscribing methods by topic.</summary>
	public class EventBroker
	{
		static readonly EventBroker instance = new EventBroker();
		readonly List<KeyValuePair<object, EventInfo>> publications = new List<KeyValuePair<object, EventInfo>>();
		readonly List<KeyValuePair<object, MethodInfo>> subscriptions = new List<KeyValuePair<object, MethodInfo>>();
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static EventBroker Instance
		{
			get { return instance; }
		}

		public void Register(object item)
		{
			foreach (EventInfo e in item.GetType().GetEvents(Members))
			{
				if (Topic(e) == null)
					continue;
				var publication = new KeyValuePair<object, EventInfo>(item, e);
				publications.Add(publication);
				foreach (var subscription in subscriptions)
					Join(publication, subscription);
			}
			foreach (MethodInfo m in item.GetType().GetMethods(Members))
			{
				if (Topic(m) == null)
					continue;
				var subscription = new KeyValuePair<object, MethodInfo>(item, m);
				subscriptions.Add(subscription);
				foreach (var publication in publications)
					Join(publication, subscription);
			}
		}

		/// <summary>Calls every subscriber of the topic with the event data (a RoutedEvent's Fire).</summary>
		public void Fire(string topic, object sender, EventArgs args)
		{
			foreach (var subscription in subscriptions.ToArray())
				if (Topic(subscription.Value) == topic)
					subscription.Value.Invoke(subscription.Key, new object[] { sender, args });
		}

		static string Topic(MemberInfo member)
		{
			var pub = (EventPublicationAttribute)Attribute.GetCustomAttribute(member, typeof(EventPublicationAttribute));
			if (pub != null)
				return pub.Topic;
			var sub = (EventSubscriptionAttribute)Attribute.GetCustomAttribute(member, typeof(EventSubscriptionAttribute));
			return sub == null ? null : sub.Topic;
		}

		static void Join(KeyValuePair<object, EventInfo> publication, KeyValuePair<object, MethodInfo> subscription)
		{
			if (Topic(publication.Value) != Topic(subscription.Value))
				return;
			var handler = Delegate.CreateDelegate(publication.Value.EventHandlerType, subscription.Key, subscription.Value, false);
			if (handler != null)
				publication.Value.GetAddMethod(true).Invoke(publication.Key, new object[] { handler });
		}
	}

	/// <summary>A topic raised by a call rather than by a marked event: Fire hands it to the subscribers of the topic.</summary>
	public class RoutedEvent<T> where T : EventArgs
	{
		public RoutedEvent(string topic) { Topic = topic; }
		public string Topic { get; private set; }

		public void Fire(T args)
		{
			EventBroker.Instance.Fire(Topic, this, args);
		}
	}

	/// <summary>A control that names the objects its commands are meant for (its editor, its plug-in).</summary>
	public interface ICommandForwarder
	{
		List<object> CommandBindingObjects { get; }
	}

	/// <summary>Routes a command name to the handler methods of the registered objects.</summary>
	public class CommandBroker
	{
		static readonly CommandBroker instance = new CommandBroker();
		readonly List<KeyValuePair<object, MethodInfo>> handlers = new List<KeyValuePair<object, MethodInfo>>();

		public static CommandBroker Instance
		{
			get { return instance; }
		}

		public void RegisterHandler(object handler)
		{
			foreach (MethodInfo m in handler.GetType().GetMethods(EventBroker.Members))
				if (Attribute.IsDefined(m, typeof(CommandHandlerAttribute)))
					handlers.Add(new KeyValuePair<object, MethodInfo>(handler, m));
		}

		/// <summary>A click on the tool runs the command of that name.</summary>
		public void RegisterCommand(Infragistics.Win.UltraWinToolbars.ToolBase tool, string command)
		{
			tool.ToolClick += delegate { RunCommand(command); };
		}

		/// <summary>
		/// A click on an item of the menu runs the command its tag names; before the menu opens, each such
		/// item is enabled as the command's UI handlers decide.
		/// </summary>
		public void RegisterContextMenuStrip(System.Windows.Forms.ContextMenuStrip strip)
		{
			strip.ItemClicked += delegate(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
			{
				string command = e.ClickedItem.Tag as string;
				if (command != null)
					RunCommand(command);
			};
			strip.Opening += delegate
			{
				foreach (System.Windows.Forms.ToolStripItem item in strip.Items)
				{
					string command = item.Tag as string;
					if (command != null)
						item.Enabled = IsEnabled(command);
				}
			};
		}

		/// <summary>Whether a UI handler of the command enables it.</summary>
		public bool IsEnabled(string command)
		{
			CommandUIEventArgs args = new CommandUIEventArgs(command);
			foreach (var h in handlers.ToArray())
				foreach (CommandHandlerAttribute a in h.Value.GetCustomAttributes(typeof(CommandUIHandlerAttribute), false))
					if (Takes(a.Command, command))
					{
						h.Value.Invoke(h.Key, new object[] { this, args });
						if (args.Handled)
							return args.Enabled;
					}
			return args.Enabled;
		}

		/// <summary>Drops every handler, so no command reaches a plug-in that is shutting down.</summary>
		public void Shutdown()
		{
			handlers.Clear();
		}

		/// <summary>Runs the handlers of the command; returns false when none takes it.</summary>
		public bool RunCommand(string command)
		{
			bool run = false;
			foreach (var h in handlers.ToArray())
				foreach (CommandHandlerAttribute a in h.Value.GetCustomAttributes(typeof(CommandHandlerAttribute), false))
					if (!(a is CommandUIHandlerAttribute) && Takes(a.Command, command))
					{
						h.Value.Invoke(h.Key, new object[] { this, new CommandRoutedEventArgs(command) });
						run = true;
						break;
					}
			return run;
		}

		static bool Takes(string pattern, string command)
		{
			return pattern.EndsWith(".*") ? command.StartsWith(pattern.Substring(0, pattern.Length - 1)) : pattern == command;
		}
	}
}
