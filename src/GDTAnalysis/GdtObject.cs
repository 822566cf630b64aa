/*
 * Base class for the state every GD&T object shares: a name, a user attribute, a tag, CAD
 * references, an optional command configuration, and a pointer to a native object that derived
 * classes install through SetObject. Suppression and configuration are forwarded to that native
 * object when it exists. Persistence is a round trip: the Get methods emit named pairs and
 * LoadObject reads the same names back. Clone uses that round trip to copy an object into a fresh
 * instance of its own class. Renaming raises OnNominalModified so listeners can react to the
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;
namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// The base class for all GD&amp;T object types.
	/// </summary>
	[ComVisible(true), Guid("56665D15-8175-45A2-8C9D-D12F843B2889")]
	[Description("A GDT object, base class for all object types.")]
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public abstract partial class GdtObject : IGdtPersistance, IDisposable
	{
		/// <summary>
		/// Backing delegate for OnNominalModified; it is null while nobody is subscribed.
		/// </summary>
		private NominalModifiedDelegate nominalModifiedDelegate;

		public event NominalModifiedDelegate OnNominalModified
		{
			// Synchronized locks on the instance, so concurrent add and remove calls cannot lose
			// each other's updates to the combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.nominalModifiedDelegate = (NominalModifiedDelegate)Delegate.Combine(this.nominalModifiedDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.nominalModifiedDelegate = (NominalModifiedDelegate)Delegate.Remove(this.nominalModifiedDelegate, value);
			}
		}

		[SpecialName]
		protected void raise_OnNominalModified(GdtObject value0, NominalModifiedEventArgs value1)
		{
			// Copying to a local before the null check means a remove on another thread between
			// the check and the call cannot leave a null delegate to invoke.
			NominalModifiedDelegate nominalModifiedDelegate = this.nominalModifiedDelegate;
			if (nominalModifiedDelegate != null)
			{
				nominalModifiedDelegate(value0, value1);
			}
		}

		[Description("The user attribute.")]
		public int UserAttribute
		{
			get
			{
				return this.m_userattribute;
			}
			set
			{
				this.m_userattribute = value;
			}
		}

		[Description("True if the object is suppressed.")]
		public unsafe bool IsSuppressed
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// With no native object the getter reports true, so GetIntegers then writes
				// IsSuppressed as 1; in that case the setter silently does nothing.
				bool result = true;
				IGDTObject* pGDTObject = this.m_pGDTObject;
				if (pGDTObject != null)
				{
					result = pGDTObject->nativeIsSuppressed();
				}
				return result;
			}
			set
			{
				IGDTObject* pGDTObject = this.m_pGDTObject;
				if (pGDTObject != null)
				{
					pGDTObject->nativeSetSuppressed(value);
				}
			}
		}
		[Description("The name of the object.")]
		public string Name
		{
			get
			{
				return this.m_name;
			}
			set
			{
				// Null is stored as an empty string, and the event fires only on a real change.
				// Setting the same name, or setting null when the name is already empty, raises
				// nothing.
				string name = value ?? string.Empty;
				if (name != this.m_name)
				{
					this.m_name = name;
					this.raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.NameChange));
				}
			}
		}
		[Description("Returns the CAD references of the object.")]
		public CadRefCollection GetCadReferences()
		{
			// Created lazily on first request, so the persisted CadReferences pair is never null.
			// LoadObject may replace it with the loaded instance or with null, and the next call
			// here then makes a new empty one.
			if (this.m_pCadRefCollection == null)
			{
				this.m_pCadRefCollection = new CadRefCollection();
			}
			return this.m_pCadRefCollection;
		}
		[Description("Arbitrary object associated with object.")]
		public object Tag
		{
			get
			{
				return this.m_pTag;
			}
			set
			{
				this.m_pTag = value;
			}
		}
		/// <summary>
		/// Null means the global configuration applies; the object does not own or dispose the
		/// instance assigned here. A feature's native object is given it too, for its own fits.
		/// </summary>
		[Description("A command specific configuration if not specified, otherwise the global configuration is used.")]
		public unsafe CommandConfiguration Configuration
		{
			get
			{
				return this.m_commandConfiguration;
			}
			set
			{
				this.m_commandConfiguration = value;
				IGDTObject* pGDTObject = this.m_pGDTObject;
				if (pGDTObject != null)
				{
					// The native object receives the raw pointer, so it stays usable only while
					// the assigned CommandConfiguration is not disposed.
					pGDTObject->nativeSetConfiguration(value != null ? value.m_pCCommandConfiguration : null);
				}
			}
		}
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public virtual void ReleaseFeatureReferences()
		{
		}
		[ComVisible(false)]
		public virtual int GetVersion()
		{
			// The version is static and shared by every instance; GetIntegers writes it as
			// ObjectVersion.
			return GdtObject.m_version;
		}
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = new GdtPersistancePairCollection();
			gdtPersistancePairCollection.Add(new GdtPersistancePair("ObjectName", this.Name));
			return gdtPersistancePairCollection;
		}
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = new GdtPersistancePairCollection();
			gdtPersistancePairCollection.Add(new GdtPersistancePair("ObjectVersion", GdtObject.m_version));
			gdtPersistancePairCollection.Add(new GdtPersistancePair("UserAttribute", this.m_userattribute));
			// Suppression is stored as 1 or 0, and LoadObject reads back any nonzero value as
			// true.
			gdtPersistancePairCollection.Add(new GdtPersistancePair("IsSuppressed", this.IsSuppressed ? 1 : 0));
			return gdtPersistancePairCollection;
		}
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{
			return new GdtPersistancePairCollection();
		}
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			return new GdtPersistancePairCollection();
		}
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			return new GdtPersistancePairCollection();
		}
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = new GdtPersistancePairCollection();
			gdtPersistancePairCollection.Add(new GdtPersistancePair("CadReferences", GetCadReferences()));
			return gdtPersistancePairCollection;
		}
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return current;
		}
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}
		/// <summary>
		/// Reads back what GetIntegers, GetStrings and GetRelatedObjects wrote. Each level of the
		/// hierarchy checks its own version before calling down here.
		/// </summary>
		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Keys are matched case-sensitively; unknown keys such as ObjectVersion are skipped,
			// and for a duplicate key the last pair wins. Convert.ToInt32 throws if a value cannot
			// be converted.
			for (int i = 0; integers != null && i < integers.Count; i++)
			{
				GdtPersistancePair pair = integers[i];
				if (pair.Name.CompareTo("UserAttribute") == 0)
				{
					this.m_userattribute = Convert.ToInt32(pair.NamedObject);
				}
				else if (pair.Name.CompareTo("IsSuppressed") == 0)
				{
					this.IsSuppressed = Convert.ToInt32(pair.NamedObject) != 0;
				}
			}
			for (int i = 0; strings != null && i < strings.Count; i++)
			{
				GdtPersistancePair pair = strings[i];
				if (pair.Name.CompareTo("ObjectName") == 0)
				{
					// Assigning through the property rather than the field turns a null into an
					// empty string and raises OnNominalModified when the loaded name differs.
					this.Name = (string)pair.NamedObject;
				}
			}
			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				if (pair.Name.CompareTo("CadReferences") == 0)
				{
					// A value of any other type becomes null through the as cast, and
					// GetCadReferences then recreates an empty collection.
					this.m_pCadRefCollection = pair.NamedObject as CadRefCollection;
				}
			}
			return true;
		}
		/// <summary>
		/// Makes an object of the same class and copies this one into it through its own Get* and
		/// LoadObject; referenced features and annotations are shared, not copied.
		/// </summary>
		[Description("Method to clone the object.")]
		public virtual object Clone()
		{
			// The true argument lets a non-public parameterless constructor be used; a derived
			// class with no parameterless constructor at all makes this call throw.
			GdtObject copy = (GdtObject)Activator.CreateInstance(this.GetType(), true);
			// The copy receives the same CadRefCollection instance through GetRelatedObjects, so
			// its CAD references are shared with the original.
			copy.LoadObject(this.GetVersion(), this.GetIntegers(), this.GetDoubles(), this.GetStrings(), this.GetFeatures(), this.GetAnnotations(), this.GetRelatedObjects());
			copy.Tag = this.Tag;
			// Going through the property also hands the configuration pointer to the copy's native
			// object, if it has one.
			copy.Configuration = this.Configuration;
			return copy;
		}
		[ComVisible(false)]
		[Description("Method to get the native pointer.")]
		public unsafe IGDTObject* GetNativePointer()
		{
			return this.m_pGDTObject;
		}
		protected unsafe GdtObject()
		{
			this.m_pGDTObject = null;
			this.m_userattribute = 0;
			this.m_pTag = null;
			// Called on every construction with argument 1; m_pGDTObject stays null until a
			// derived class calls SetObject.
			Module1.Initialize(1);
			this.m_commandConfiguration = null;
			this.m_pCadRefCollection = null;
		}
		[Guid("503FC3F1-E348-4203-BD90-B841A9EF34C1")]
		[Description("The tolerance standard."), ComVisible(true)]
		public enum GdtStandard
		{
			/// <summary>
			/// Members take the values 0 through 7 in declaration order, with ASME94 as 0 and
			/// GdtAny as 7, so inserting a member shifts the numbers of every member after it.
			/// </summary>
			ASME94,
			ISO83,
			ISO04,
			ASME09,
			ISO12,
			ISO17,
			ASME18,
			GdtAny
		}
		private protected unsafe void SetObject(IGDTObject* obj)
		{
			this.m_pGDTObject = obj;
		}

		private void Destroy()
		{
			this.ReleaseNative();
		}
		private unsafe void ReleaseNative()
		{
			// This method only clears references; it makes no call that frees the native object or
			// disposes the configuration.
			this.m_pGDTObject = null;
			this.m_pTag = null;
			this.m_commandConfiguration = null;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Destroy();
			}
			else
			{
				this.ReleaseNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Starts at 1, and nothing in this class changes it.
		/// </summary>
		private static int m_version = 1;
		private protected CadRefCollection m_pCadRefCollection;
		private protected CommandConfiguration m_commandConfiguration;
		private unsafe IGDTObject* m_pGDTObject;
		private object m_pTag;
		private int m_userattribute;
		private string m_name = string.Empty;
	}
}
