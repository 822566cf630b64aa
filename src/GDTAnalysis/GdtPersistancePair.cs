namespace MidaVex.GdtAnalysis
{
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

/// <summary>
/// A persistance pair consisting of a name and an object.
/// </summary>
[CLSCompliant(true)]
[Description("A persistance pair consisting of a name and object type.")]
[Guid("BCE89D60-11A0-499E-A45D-045740C9DA27")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.AutoDual)]
public class GdtPersistancePair
{
	string m_pName;
	object m_pNamedObject;

	/// <summary>
	/// Name and object are stored as given and not copied. Null is accepted for either.
	/// </summary>
	public GdtPersistancePair(string name, object obj)
	{
		m_pName = name;
		m_pNamedObject = obj;
	}
  
	/// <summary>
	/// Name of persistance pair.
	/// </summary>
	[Description("The name property.")]
	public string Name
	{
		// Fixed at construction. Only the object half of the pair can be replaced later.
		get{return m_pName;}
	}

	/// <summary>
	/// Object of persistance pair.
	/// </summary>
	[Description("The corresponding object.")]
	public object NamedObject
	{
		get{return m_pNamedObject;}
		set{m_pNamedObject = value;}
	}
}
}
