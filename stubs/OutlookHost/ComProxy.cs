// Part of the Outlook host stand-in. The add-in declares some Office interfaces as embedded interop
// types, which code outside the add-in cannot name; the host hands such objects (a ribbon control,
// an IRibbonUI, an Explorer) over as this proxy, which passes each call on to a plain object by
// member name and keeps the event handlers the add-in attaches, so that the host can raise them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace OutlookHost
{
  public class ComProxy : RealProxy, IRemotingTypeInfo
  {
    private readonly object target;
    private readonly Type[] types;
    private readonly Dictionary<string, Delegate> handlers = new Dictionary<string, Delegate>();

    private ComProxy(object target, Type[] types) : base(typeof(MarshalByRefObject))
    {
      this.target = target;
      this.types = types;
    }

    /// <summary>An object that is of the given interface types and forwards to target.</summary>
    public static object Create(object target, params Type[] types)
    {
      return new ComProxy(target, types).GetTransparentProxy();
    }

    public static object Target(object proxy)
    {
      return ((ComProxy)RemotingServices.GetRealProxy(proxy)).target;
    }

    /// <summary>Calls the handlers the add-in attached to the named event of proxy.</summary>
    public static void Raise(object proxy, string eventName, params object[] args)
    {
      Delegate handler;
      if (((ComProxy)RemotingServices.GetRealProxy(proxy)).handlers.TryGetValue(eventName, out handler) && handler != null)
      {
        handler.DynamicInvoke(args);
      }
    }

    public string TypeName { get; set; }

    public bool CanCastTo(Type fromType, object o)
    {
      return types.Any(fromType.IsAssignableFrom);
    }

    public override IMessage Invoke(IMessage msg)
    {
      var call = (IMethodCallMessage)msg;
      object result = null;
      Delegate handler;
      handlers.TryGetValue(call.MethodName.Substring(call.MethodName.IndexOf('_') + 1), out handler);
      if (call.MethodName.StartsWith("add_"))
      {
        handlers[call.MethodName.Substring(4)] = Delegate.Combine(handler, (Delegate)call.Args[0]);
      }
      else if (call.MethodName.StartsWith("remove_"))
      {
        handlers[call.MethodName.Substring(7)] = Delegate.Remove(handler, (Delegate)call.Args[0]);
      }
      else
      {
        result = target.GetType().GetMethod(call.MethodName).Invoke(target, call.Args);
      }
      return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
    }
  }
}
