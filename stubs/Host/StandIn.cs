// Stand-in for Visual Studio's COM objects: a proxy that answers a Visual Studio interface with
// the public members of the same name on a plain object, so each stand-in holds only the members
// the package calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace V3sHost
{
    /// <summary>
    /// Calls on the interfaces given go to the target's public method of the same name and
    /// parameter count (a property accessor "get_X" also to property X); any other call throws
    /// NotImplementedException. One proxy is made per target, so proxies compare by target.
    /// </summary>
    public class StandIn : RealProxy, IRemotingTypeInfo
    {
        private static readonly ConditionalWeakTable<object, object> Proxies = new ConditionalWeakTable<object, object>();
        private readonly List<Type> _interfaces;

        public object Target { get; }

        private StandIn(object target) : base(typeof(MarshalByRefObject))
        {
            Target = target;
            _interfaces = new List<Type>();
        }

        /// <summary>
        /// The proxy of the target, answering the given interfaces and those the target itself
        /// implements.
        /// </summary>
        public static T For<T>(object target, params Type[] more) where T : class
        {
            if (target == null)
                return null;
            object proxy = Proxies.GetValue(target, t => new StandIn(t).GetTransparentProxy());
            var standIn = (StandIn)RemotingServices.GetRealProxy(proxy);
            lock (standIn._interfaces)
                standIn._interfaces.AddRange(new[] { typeof(T) }.Concat(more).Except(standIn._interfaces));
            return (T)proxy;
        }

        /// <summary>
        /// The target behind a proxy, or the object itself.
        /// </summary>
        public static object TargetOf(object proxy)
        {
            return RemotingServices.IsTransparentProxy(proxy) && RemotingServices.GetRealProxy(proxy) is StandIn s ? s.Target : proxy;
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type type, object o)
        {
            // Shell assemblies declare private copies of some COM interfaces, such as
            // IConnectionPointContainer; a copy of the same name is answered as well.
            lock (_interfaces)
                return type.IsInstanceOfType(Target) || _interfaces.Any(i => type.IsAssignableFrom(i) || type.IsInterface && i.Name == type.Name);
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            object[] args = call.Args;
            try
            {
                object result;
                if (method.DeclaringType == typeof(object))
                {
                    result = method.Name == "GetType" ? Target.GetType() : method.Invoke(Target, args);
                }
                else if (method.Name == "Equals" && args.Length == 1)
                {
                    result = Equals(Target, TargetOf(args[0]));
                }
                else
                {
                    result = Dispatch(method, args);
                }
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                return new ReturnMessage(ex.InnerException, call);
            }
            catch (Exception ex)
            {
                return new ReturnMessage(ex, call);
            }
        }

        private object Dispatch(MethodInfo method, object[] args)
        {
            Type type = Target.GetType();
            string name = method.Name;
            MethodInfo found = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (found == null && (name.StartsWith("get_") || name.StartsWith("set_")))
            {
                PropertyInfo property = type.GetProperty(name.Substring(4), BindingFlags.Public | BindingFlags.Instance);
                found = name.StartsWith("get_") ? property?.GetGetMethod() : property?.GetSetMethod();
            }
            if (found == null)
            {
                throw new NotImplementedException(method.DeclaringType.Name + "." + name + " is not part of the Visual Studio stand-in");
            }
            object result = found.Invoke(Target, args);
            if (method.ReturnType == typeof(void))
                return null;
            // A member may answer with a near type, such as int for an HRESULT declared uint.
            if (result is IConvertible && !method.ReturnType.IsInstanceOfType(result) && method.ReturnType.IsPrimitive)
                return Convert.ChangeType(result, method.ReturnType);
            return result;
        }
    }
}
