// Stand-in for Mono.Android (not served here): Java.Interop, the newer binding API (JniPeerMembers,
// JniArgumentValue) that the GStreamer binding's generated code calls. Calls go to the stand-in's Java side by the
// method name in "name.signature".
using System;
using System.Runtime.InteropServices;
using Android.Runtime;

namespace Java.Interop
{
	/// <summary>
	/// The JNI peer API is resolved against the stub's JavaSide table rather than a JVM. Each
	/// invoke splits the encoded member at its first dot into method name and signature and hands
	/// the argument block to JavaSide as JValues. StartCreateInstance ignores the constructor
	/// signature and arguments, which reach JavaSide only in FinishCreateInstance.
	/// </summary>
	public interface IJavaPeerable : IDisposable
	{
		JniObjectReference PeerReference { get; }
		JniPeerMembers JniPeerMembers { get; }
	}

	public struct JniObjectReference
	{
		public JniObjectReference (IntPtr handle) { Handle = handle; }
		public IntPtr Handle { get; }
	}

	// Same layout as JValue, so the Java side reads both alike.
	[StructLayout (LayoutKind.Explicit)]
	public struct JniArgumentValue
	{
		[FieldOffset (0)] bool z;
		[FieldOffset (0)] int i;
		[FieldOffset (0)] long j;
		[FieldOffset (0)] float f;
		[FieldOffset (0)] double d;
		[FieldOffset (0)] IntPtr l;

		public JniArgumentValue (bool value) : this () { z = value; }
		public JniArgumentValue (int value) : this () { i = value; }
		public JniArgumentValue (long value) : this () { j = value; }
		public JniArgumentValue (float value) : this () { f = value; }
		public JniArgumentValue (double value) : this () { d = value; }
		public JniArgumentValue (IntPtr value) : this () { l = value; }
		public JniArgumentValue (IJavaPeerable value) : this () { l = value == null ? IntPtr.Zero : value.PeerReference.Handle; }
	}

	public class JniType
	{
		public JniType (string name) { Name = name; }
		public string Name { get; }
		public JniObjectReference PeerReference => new JniObjectReference (JNIEnv.FindClass (Name));
	}

	public class JniPeerMembers
	{
		public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
		{
			JniPeerTypeName = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
			JniPeerType = new JniType (jniPeerTypeName);
			InstanceMethods = new JniInstanceMethods (this);
		}

		public string JniPeerTypeName { get; }
		public Type ManagedPeerType { get; }
		public JniType JniPeerType { get; }
		public JniInstanceMethods InstanceMethods { get; }

		public sealed class JniInstanceMethods
		{
			readonly JniPeerMembers members;

			internal JniInstanceMethods (JniPeerMembers members) { this.members = members; }

			public unsafe JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValue* parameters)
				=> new JniObjectReference (JavaSide.NewObject (JavaSide.ClassNameOf (declaringType), declaringType));

			public unsafe void FinishCreateInstance (string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
				=> JavaSide.Construct (self.PeerReference.Handle, constructorSignature, (JValue*) parameters);

			public unsafe void InvokeVirtualVoidMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
				=> Invoke (encodedMember, self, parameters);

			public unsafe bool InvokeVirtualBooleanMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
				=> (bool) Invoke (encodedMember, self, parameters);

			public unsafe JniObjectReference InvokeVirtualObjectMethod (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
				=> new JniObjectReference ((IntPtr) Invoke (encodedMember, self, parameters));

			// A managed subclass reaches the bound Java class's own method (a nonvirtual call).
			unsafe object Invoke (string encodedMember, IJavaPeerable self, JniArgumentValue* parameters)
			{
				int dot = encodedMember.IndexOf ('.');
				return JavaSide.CallFromManaged (self.PeerReference.Handle, encodedMember.Substring (0, dot), encodedMember.Substring (dot + 1),
					(JValue*) parameters, nonvirtual: self.GetType () != members.ManagedPeerType);
			}
		}
	}
}
