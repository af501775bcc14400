// Stand-in for Mono.Android (not served here): the Java side of the host. There is no JVM, so "Java
// objects" are JavaSideObject instances kept in a handle table; an IntPtr handle is a key of that
// table (strings and classes get handles too). Bindings call a Java method by name and JNI signature;
// arguments are read from JValue slots by the signature. A Java class with a stand-in implementation
// is registered by its JNI name (RegisterClass); every other Java object behaves as a property bag
// (setX stores, getX/isX returns what was stored, other methods do nothing). When the Java side calls
// a method of an object whose managed peer overrides it (a managed class or an interface implemented
// in C#), the call goes through the binding's own callback, the way Java reaches C#: the Register
// attribute's connector gives the Get...Handler, whose n_* delegate is invoked with handles.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android.Runtime;

namespace Android.Runtime
{
	public class JavaSideObject
	{
		readonly Dictionary<string, object> fields = new Dictionary<string, object> ();

		public string ClassName { get; internal set; }
		public IntPtr Handle { get; internal set; }
		// The managed object bound to this Java object, if any.
		public Java.Lang.Object Peer { get; internal set; }
		internal bool MadeForPeer;

		// The Java constructor.
		public virtual void Construct (string signature, object[] args) { }

		// The Java class's own implementation of a method. Arguments and result are Java values:
		// primitives boxed, strings as string, other references as JavaSideObject (or null).
		public virtual object Invoke (string name, string signature, object[] args)
		{
			string ret = JavaSide.ReturnOf (signature);
			bool returnsSelf = ret == "L" + ClassName + ";";
			lock (fields) {
				if (name.StartsWith ("set", StringComparison.Ordinal) && args.Length > 0) {
					fields [name.Substring (3)] = args.Length == 1 ? args [0] : args;
					return returnsSelf ? this : JavaSide.DefaultOf (ret);
				}
				string key = args.Length > 0 ? null
					: name.StartsWith ("get", StringComparison.Ordinal) ? name.Substring (3)
					: name.StartsWith ("is", StringComparison.Ordinal) ? name.Substring (2) : null;
				if (key != null) {
					if (fields.TryGetValue (key, out var value))
						return value;
					// An object-valued property gets one Java object of its class, kept from then on.
					if (ret [0] == 'L' && ret != "Ljava/lang/String;")
						return fields [key] = JavaSide.NewJavaObject (ret.Substring (1, ret.Length - 2));
				}
			}
			return returnsSelf ? this : JavaSide.DefaultOf (ret);
		}

		public virtual bool IsInstanceOf (string className) => className == ClassName || className == "java/lang/Object";
	}

	public static unsafe class JavaSide
	{
		sealed class JavaClass { public string Name; }

		static readonly object gate = new object ();
		static readonly Dictionary<IntPtr, object> table = new Dictionary<IntPtr, object> ();
		static readonly Dictionary<string, IntPtr> classes = new Dictionary<string, IntPtr> ();
		static readonly Dictionary<string, Func<JavaSideObject>> factories = new Dictionary<string, Func<JavaSideObject>> {
			{ "com/belronex/gstreamer/GStreamerPlayer", () => new GStreamerPlayerJavaSide () },
		};
		static readonly List<(string Name, string Signature)> methods = new List<(string, string)> ();
		static readonly Dictionary<(Type, string, string), Delegate> overrides = new Dictionary<(Type, string, string), Delegate> ();
		static long next = 0x10000;

		// A stand-in implementation for a Java class, by JNI name ("com/example/Foo").
		public static void RegisterClass (string jniName, Func<JavaSideObject> factory)
		{
			lock (gate)
				factories [jniName] = factory;
		}

		public static JavaSideObject Get (IntPtr handle)
		{
			lock (gate)
				return table.TryGetValue (handle, out var value) ? value as JavaSideObject : null;
		}

		// A virtual call made on the Java side, e.g. a Java object calling its listener back.
		public static object CallMethod (IntPtr self, string name, string signature, params object[] args)
			=> Dispatch (Get (self) ?? throw new NullReferenceException (name + " called on a null Java object"), name, signature, args, false);

		static IntPtr Add (object value)
		{
			lock (gate) {
				var handle = new IntPtr (next++);
				table [handle] = value;
				if (value is JavaSideObject jo)
					jo.Handle = handle;
				return handle;
			}
		}

		// ---- classes, methods, strings ----

		internal static IntPtr FindClass (string name)
		{
			lock (gate) {
				if (!classes.TryGetValue (name, out var handle))
					classes [name] = handle = Add (new JavaClass { Name = name });
				return handle;
			}
		}

		internal static string ClassName (IntPtr jclass)
		{
			lock (gate)
				return table.TryGetValue (jclass, out var value) ? (value as JavaClass)?.Name : null;
		}

		internal static IntPtr MethodId (string name, string signature)
		{
			lock (gate) {
				int index = methods.IndexOf ((name, signature));
				if (index < 0) {
					methods.Add ((name, signature));
					index = methods.Count - 1;
				}
				return new IntPtr (index + 1);
			}
		}

		internal static (string Name, string Signature) Method (IntPtr id)
		{
			lock (gate)
				return methods [(int) id - 1];
		}

		internal static IntPtr NewString (string text) => text == null ? IntPtr.Zero : Add (text);

		internal static string GetString (IntPtr handle)
		{
			lock (gate)
				return table.TryGetValue (handle, out var value) ? value as string : null;
		}

		internal static void ReleaseString (IntPtr handle)
		{
			lock (gate)
				if (table.TryGetValue (handle, out var value) && value is string)
					table.Remove (handle);
		}

		// ---- objects and peers ----

		internal static string ClassNameOf (Type type)
		{
			for (var t = type; t != null; t = t.BaseType) {
				var reg = t.GetCustomAttribute<RegisterAttribute> (false);
				if (reg != null)
					return reg.Name.Replace ('.', '/');
			}
			return type.FullName.Replace ('.', '/');
		}

		internal static JavaSideObject NewJavaObject (string className, Type managedType = null)
		{
			Func<JavaSideObject> factory;
			lock (gate) {
				factories.TryGetValue (className, out factory);
				// A managed subclass of a bound class is a Java object of that bound class.
				for (var t = managedType; factory == null && t != null; t = t.BaseType) {
					var reg = t.GetCustomAttribute<RegisterAttribute> (false);
					if (reg != null)
						factories.TryGetValue (reg.Name, out factory);
				}
			}
			var jo = factory?.Invoke () ?? new JavaSideObject ();
			jo.ClassName = className;
			Add (jo);
			return jo;
		}

		internal static IntPtr NewObject (string className, Type managedType = null) => NewJavaObject (className, managedType).Handle;

		internal static IntPtr NewPeer (Java.Lang.Object peer)
		{
			var jo = new JavaSideObject { ClassName = ClassNameOf (peer.GetType ()), Peer = peer, MadeForPeer = true };
			return Add (jo);
		}

		internal static void Attach (IntPtr handle, Java.Lang.Object peer)
		{
			var jo = Get (handle);
			if (jo != null && jo.Peer == null)
				jo.Peer = peer;
		}

		internal static void Release (IntPtr handle)
		{
			lock (gate) {
				if (!table.TryGetValue (handle, out var value) || !(value is JavaSideObject jo))
					return;
				jo.Peer = null;
				if (jo.MadeForPeer)
					table.Remove (handle);
			}
		}

		internal static T GetPeer<T> (IntPtr handle) where T : class, IJavaObject
		{
			if (handle == IntPtr.Zero)
				return null;
			object value;
			lock (gate)
				table.TryGetValue (handle, out value);
			if (value is string text)
				return new Java.Lang.String (text) as T;
			var jo = value as JavaSideObject;
			if (jo == null)
				return null;
			if (jo.Peer is T peer)
				return peer;
			// No managed object of that type yet: wrap the Java object (an invoker for an interface).
			var type = typeof (T);
			if (type.IsInterface) {
				var invoker = type.GetCustomAttribute<RegisterAttribute> (false)?.Connector;
				type = type.Assembly.GetType (invoker.Replace ('/', '+'), true);
			} else if (type.IsAbstract)
				type = type.Assembly.GetType (type.FullName + "Invoker", true);
			return (T) Activator.CreateInstance (type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				new object[] { handle, JniHandleOwnership.DoNotTransfer }, null);
		}

		internal static bool IsInstanceOf (IntPtr handle, string className)
		{
			var jo = Get (handle);
			if (jo == null)
				return false;
			if (jo.IsInstanceOf (className))
				return true;
			var type = jo.Peer?.GetType ();
			return type != null && Enumerable.Repeat (type, 1).Concat (Bases (type)).Concat (type.GetInterfaces ())
				.Any (t => t.GetCustomAttribute<RegisterAttribute> (false)?.Name.Replace ('.', '/') == className);
		}

		static IEnumerable<Type> Bases (Type type)
		{
			for (var t = type.BaseType; t != null; t = t.BaseType)
				yield return t;
		}

		// ---- signatures and values ----

		static List<string> ParamsOf (string signature)
		{
			var list = new List<string> ();
			int i = 1;
			while (signature [i] != ')') {
				int start = i;
				while (signature [i] == '[')
					i++;
				if (signature [i] == 'L')
					i = signature.IndexOf (';', i);
				i++;
				list.Add (signature.Substring (start, i - start));
			}
			return list;
		}

		internal static string ReturnOf (string signature) => signature.Substring (signature.IndexOf (')') + 1);

		static bool IsReference (string type) => type [0] == 'L' || type [0] == '[';

		internal static object DefaultOf (string type)
		{
			switch (type [0]) {
			case 'Z': return false;
			case 'B': return (sbyte) 0;
			case 'C': return '\0';
			case 'S': return (short) 0;
			case 'I': return 0;
			case 'J': return 0L;
			case 'F': return 0f;
			case 'D': return 0d;
			default: return null;
			}
		}

		static object Coerce (string type, object value)
		{
			if (value == null)
				return DefaultOf (type);
			switch (type [0]) {
			case 'Z': return Convert.ToBoolean (value);
			case 'B': return Convert.ToSByte (value);
			case 'C': return Convert.ToChar (value);
			case 'S': return Convert.ToInt16 (value);
			case 'I': return Convert.ToInt32 (value);
			case 'J': return Convert.ToInt64 (value);
			case 'F': return Convert.ToSingle (value);
			case 'D': return Convert.ToDouble (value);
			default: return value;
			}
		}

		// Java value -> handle (a new local reference for a string).
		static IntPtr ToHandle (object value)
		{
			switch (value) {
			case null: return IntPtr.Zero;
			case string text: return NewString (text);
			case JavaSideObject jo: return jo.Handle;
			case IJavaObject peer: return peer.Handle;
			default: throw new ArgumentException ("Not a Java reference: " + value.GetType ());
			}
		}

		// Handle -> Java value.
		static object FromHandle (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			lock (gate)
				return table.TryGetValue (handle, out var value) && !(value is JavaClass) ? value : null;
		}

		static object[] Decode (List<string> types, JValue* args)
		{
			var values = new object [types.Count];
			for (int i = 0; i < types.Count; i++) {
				var v = args [i];
				switch (types [i] [0]) {
				case 'Z': values [i] = v.z; break;
				case 'B': values [i] = v.b; break;
				case 'C': values [i] = v.c; break;
				case 'S': values [i] = v.s; break;
				case 'I': values [i] = v.i; break;
				case 'J': values [i] = v.j; break;
				case 'F': values [i] = v.f; break;
				case 'D': values [i] = v.d; break;
				default: values [i] = FromHandle (v.l); break;
				}
			}
			return values;
		}

		// ---- calls ----

		internal static void Construct (IntPtr handle, string signature, JValue* args)
			=> Get (handle)?.Construct (signature, Decode (ParamsOf (signature), args));

		internal static object CallFromManaged (IntPtr handle, string name, string signature, JValue* args, bool nonvirtual)
		{
			var self = Get (handle) ?? throw new NullReferenceException (name + " called on a null Java object");
			var result = Dispatch (self, name, signature, Decode (ParamsOf (signature), args), nonvirtual);
			string ret = ReturnOf (signature);
			return IsReference (ret) ? ToHandle (result) : ret == "V" ? null : Coerce (ret, result);
		}

		// Static methods of the bound Java classes have no stand-in implementation: they do nothing.
		internal static object CallStaticFromManaged (IntPtr jclass, string name, string signature, JValue* args)
		{
			string ret = ReturnOf (signature);
			return IsReference (ret) ? (object) IntPtr.Zero : DefaultOf (ret);
		}

		static object Dispatch (JavaSideObject self, string name, string signature, object[] args, bool nonvirtual)
		{
			var peer = self.Peer;
			var handler = nonvirtual || peer == null ? null : FindOverride (peer.GetType (), name, signature);
			if (handler == null)
				return self.Invoke (name, signature, args);

			// Into C# through the binding's n_* callback: (jnienv, this, arguments as JNI values).
			var types = ParamsOf (signature);
			var native = new object [args.Length + 2];
			native [0] = IntPtr.Zero;
			native [1] = self.Handle;
			for (int i = 0; i < args.Length; i++)
				native [i + 2] = IsReference (types [i]) ? ToHandle (args [i]) : Coerce (types [i], args [i]);
			object result;
			try {
				result = handler.DynamicInvoke (native);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			} finally {
				for (int i = 0; i < args.Length; i++)
					if (args [i] is string)
						ReleaseString ((IntPtr) native [i + 2]);
			}
			string ret = ReturnOf (signature);
			return IsReference (ret) ? FromHandle ((IntPtr) result) : result;
		}

		// The callback of the managed override of a Java method, or null when the method is not
		// overridden in C# (only bound classes, marked DoNotGenerateAcw, implement it).
		static Delegate FindOverride (Type peerType, string name, string signature)
		{
			var key = (peerType, name, signature);
			lock (gate)
				if (overrides.TryGetValue (key, out var known))
					return known;

			Delegate found = null;
			const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var t in Enumerable.Repeat (peerType, 1).Concat (Bases (peerType)).Concat (peerType.GetInterfaces ())) {
				var member = t.GetMethods (all).FirstOrDefault (m => {
					var reg = m.GetCustomAttribute<RegisterAttribute> (false);
					return reg != null && reg.Name == name && reg.Signature == signature && !string.IsNullOrEmpty (reg.Connector);
				});
				if (member == null)
					continue;
				MethodInfo impl;
				if (t.IsInterface) {
					var map = peerType.GetInterfaceMap (t);
					impl = map.TargetMethods [Array.IndexOf (map.InterfaceMethods, member)];
				} else
					impl = MostDerived (peerType, member);
				bool bound = impl == null || (impl.DeclaringType.GetCustomAttribute<RegisterAttribute> (false)?.DoNotGenerateAcw ?? false);
				if (!bound)
					found = Handler (t, member.GetCustomAttribute<RegisterAttribute> (false).Connector);
				break;
			}
			lock (gate)
				overrides [key] = found;
			return found;
		}

		static MethodInfo MostDerived (Type type, MethodInfo method)
		{
			var root = method.GetBaseDefinition ();
			for (var t = type; t != null; t = t.BaseType)
				foreach (var m in t.GetMethods (BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					var b = m.GetBaseDefinition ();
					if (b.MetadataToken == root.MetadataToken && b.Module == root.Module)
						return m;
				}
			return null;
		}

		// "GetFooHandler" or "GetFooHandler:Some.Type, Assembly".
		static Delegate Handler (Type declaring, string connector)
		{
			int colon = connector.IndexOf (':');
			string method = colon < 0 ? connector : connector.Substring (0, colon);
			var type = declaring;
			if (colon >= 0) {
				string typeName = connector.Substring (colon + 1).Replace ('/', '+');
				type = Type.GetType (typeName) ?? declaring.Assembly.GetType (typeName.Split (',') [0].Trim (), true);
			}
			var getter = type.GetMethod (method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			return (Delegate) getter.Invoke (null, null);
		}
	}
}
