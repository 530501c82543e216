/*
 * Uses reflection to attach handlers to events, detach them and call methods by name on any object
 * at run time, matching names case-insensitively and including non-public instance members.
 * Subscribe and Unsubscribe rebuild the passed delegate from its target and method as the event's
 * own handler type, so a handler of a different delegate type with a fitting signature can still
 * be added and later removed.
 */
using System;
using System.Reflection;

namespace Wasabi.Runtime {
    [Global]
  public static class ObjectHelper {
    public static void Subscribe(object me, string @event, object handler) {
      Type type = me.GetType();
      EventInfo eventInfo = type.GetEvent(@event, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance| BindingFlags.IgnoreCase);
      Delegate handlerDelegate = (Delegate)handler;
      // Passing true makes CreateDelegate throw, instead of returning null, when the method cannot
      // bind to the event's handler type.
      Delegate subscribeDelegate = Delegate.CreateDelegate(eventInfo.EventHandlerType,handlerDelegate.Target,handlerDelegate.Method,true);
      eventInfo.AddEventHandler(me, subscribeDelegate);
    }
    /// <summary>
    /// Rebinds the handler's target and method to the event's delegate type, as Subscribe does,
    /// so removal matches the delegate that Subscribe added.
    /// </summary>
    public static void Unsubscribe(object me, string @event, object handler) {
      Type type = me.GetType();
      EventInfo eventInfo = type.GetEvent(@event, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance| BindingFlags.IgnoreCase);
      Delegate handlerDelegate = (Delegate)handler;
      Delegate deregisterDelegate = Delegate.CreateDelegate(eventInfo.EventHandlerType,handlerDelegate.Target,handlerDelegate.Method,true);
      eventInfo.RemoveEventHandler(me,deregisterDelegate);
    }
    public static object Execute(object me, string exp, params object[] args) {
      Type type = me.GetType();
      // InvokeMember chooses the overload that matches args and returns the method's result, which
      // is null for void methods.
      return type.InvokeMember(exp, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.InvokeMethod, null, me, args);
    }
  }
}
