// Stand-in for Mono.Android (not served here): Android.Runtime, the classic JNI binding API that the gesture views binding's
// generated code calls (JNIEnv, JValue, RegisterAttribute). JNIEnv talks to the stand-in's Java side
// (JavaSide.cs): handles are keys of its table, method ids stand for "name + signature".
using System;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }

		public RegisterAttribute (string name, string signature, string connector)
		{
			Name = name;
			Signature = signature;
			Connector = connector;
		}

		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	public static class JNINativeWrapper
	{
		/// <summary>
		/// The delegate is returned unchanged in this stub, whereas Mono.Android wraps it so that
		/// managed exceptions are caught and handed to the Java side.
		/// </summary>
		public static Delegate CreateDelegate (Delegate dlg) => dlg;
	}

	public static class TypeManager
	{
		/// <summary>
		/// The packages and lookups are ignored in this stub, whereas Mono.Android records them for
		/// mapping Java type names to managed types.
		/// </summary>
		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups) { }

		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			// Pairs of "java/type:Managed.Type, Assembly".
			foreach (var mapping in mappings) {
				int colon = mapping.IndexOf (':');
				if (colon > 0 && mapping.Substring (0, colon) == javaType)
					return mapping.Substring (colon + 1);
			}
			return null;
		}
	}

	public class XAPeerMembers : JniPeerMembers
	{
		public XAPeerMembers (string jniPeerTypeName, Type managedPeerType) : base (jniPeerTypeName, managedPeerType) { }
	}

	public static class Extensions
	{
	}

	[StructLayout (LayoutKind.Explicit)]
	public struct JValue
	{
		[FieldOffset (0)] internal bool z;
		[FieldOffset (0)] internal sbyte b;
		[FieldOffset (0)] internal char c;
		[FieldOffset (0)] internal short s;
		[FieldOffset (0)] internal int i;
		[FieldOffset (0)] internal long j;
		[FieldOffset (0)] internal float f;
		[FieldOffset (0)] internal double d;
		[FieldOffset (0)] internal IntPtr l;

		public JValue (bool value) : this () { z = value; }
		public JValue (sbyte value) : this () { b = value; }
		public JValue (char value) : this () { c = value; }
		public JValue (short value) : this () { s = value; }
		public JValue (int value) : this () { i = value; }
		public JValue (long value) : this () { j = value; }
		public JValue (float value) : this () { f = value; }
		public JValue (double value) : this () { d = value; }
		public JValue (IntPtr value) : this () { l = value; }
		public JValue (IJavaObject value) : this () { l = value == null ? IntPtr.Zero : value.Handle; }
	}

	public static unsafe class JNIEnv
	{
		public static IntPtr FindClass (string classname) => JavaSide.FindClass (classname);

		public static IntPtr FindClass (string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = JavaSide.FindClass (classname);
			return cachedJniClassHandle;
		}

		/// <summary>
		/// The class handle is ignored in this stub, and any name and signature gets an id; real
		/// JNI resolves the method against the class and fails when it is missing.
		/// </summary>
		public static IntPtr GetMethodID (IntPtr kls, string name, string signature) => JavaSide.MethodId (name, signature);

		public static IntPtr GetStaticMethodID (IntPtr kls, string name, string signature) => JavaSide.MethodId (name, signature);

		static object Call (IntPtr jobject, IntPtr jmethod, JValue* args, bool nonvirtual)
		{
			var (name, signature) = JavaSide.Method (jmethod);
			return JavaSide.CallFromManaged (jobject, name, signature, args, nonvirtual);
		}

		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod) => Call (jobject, jmethod, null, false);
		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => Call (jobject, jmethod, parms, false);
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod) => (bool) Call (jobject, jmethod, null, false);
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => (bool) Call (jobject, jmethod, parms, false);
		public static float CallFloatMethod (IntPtr jobject, IntPtr jmethod) => (float) Call (jobject, jmethod, null, false);
		public static float CallFloatMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => (float) Call (jobject, jmethod, parms, false);
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod) => (IntPtr) Call (jobject, jmethod, null, false);
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, JValue* parms) => (IntPtr) Call (jobject, jmethod, parms, false);

		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call (jobject, jmethod, null, true);
		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call (jobject, jmethod, parms, true);
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => (bool) Call (jobject, jmethod, null, true);
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => (bool) Call (jobject, jmethod, parms, true);
		public static float CallNonvirtualFloatMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => (float) Call (jobject, jmethod, null, true);
		public static float CallNonvirtualFloatMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => (float) Call (jobject, jmethod, parms, true);
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => (IntPtr) Call (jobject, jmethod, null, true);
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => (IntPtr) Call (jobject, jmethod, parms, true);

		static object CallStatic (IntPtr jclass, IntPtr jmethod, JValue* parms)
		{
			var (name, signature) = JavaSide.Method (jmethod);
			return JavaSide.CallStaticFromManaged (jclass, name, signature, parms);
		}

		public static void CallStaticVoidMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) => CallStatic (jclass, jmethod, parms);
		public static float CallStaticFloatMethod (IntPtr jclass, IntPtr jmethod, JValue* parms) => (float) CallStatic (jclass, jmethod, parms);

		// Creation is split like JNI's: allocate the Java object, then run its constructor.
		public static IntPtr StartCreateInstance (Type type, string jniCtorSignature, JValue* constructorParameters)
			=> JavaSide.NewObject (JavaSide.ClassNameOf (type), type);

		public static IntPtr StartCreateInstance (IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
			=> JavaSide.NewObject (JavaSide.ClassName (jclass));

		public static IntPtr StartCreateInstance (string jniClassName, string jniCtorSignature, JValue[] constructorParameters)
			=> JavaSide.NewObject (jniClassName);

		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, JValue* constructorParameters)
			=> JavaSide.Construct (instance, jniCtorSignature, constructorParameters);

		public static void FinishCreateInstance (IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
			=> JavaSide.Construct (instance, JavaSide.Method (constructorId).Signature, constructorParameters);

		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, JValue[] constructorParameters)
		{
			fixed (JValue* p = constructorParameters)
				JavaSide.Construct (instance, jniCtorSignature, p);
		}

		public static bool IsInstanceOf (IntPtr obj, IntPtr clazz) => JavaSide.IsInstanceOf (obj, JavaSide.ClassName (clazz));

		public static string GetClassNameFromInstance (IntPtr jobject) => JavaSide.Get (jobject)?.ClassName.Replace ('/', '.');

		public static IntPtr GetObjectClass (IntPtr jobject) => JavaSide.FindClass (JavaSide.Get (jobject).ClassName);

		/// <summary>
		/// The same handle is returned in this stub, and DeleteGlobalRef below does nothing,
		/// whereas real JNI makes a separate global reference that must be deleted.
		/// </summary>
		public static IntPtr NewGlobalRef (IntPtr jobject) => jobject;

		public static void DeleteGlobalRef (IntPtr jobject) { }

		// Only strings live as local references; objects stay as long as their peers.
		public static void DeleteLocalRef (IntPtr jobject) => JavaSide.ReleaseString (jobject);

		public static IntPtr NewString (string text) => JavaSide.NewString (text);

		public static string GetString (IntPtr value, JniHandleOwnership transfer)
		{
			var text = JavaSide.GetString (value);
			if (transfer != JniHandleOwnership.DoNotTransfer)
				JavaSide.ReleaseString (value);
			return text;
		}

		public static IntPtr ToLocalJniHandle (IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;
	}
}
