/*
 * Wraps a natively allocated block tolerances object in a COM-visible managed class, exposing its
 * settings as properties and saving and restoring them as name/value pair collections. Every
 * property reads or writes through a state object fetched from the native pointer. While that
 * state is null, getters return fixed defaults (zero, ASMEInch, Fine) and setters do nothing.
 * GetIntegers and GetDoubles write the settings and every row of the three ISO 2768 tables under
 * fixed names. LoadObject reads those names back, resets the tables, and reapplies only rows whose
 * upper end and tolerance were both found. Dispose releases the native object with the same
 * 112-byte size used to allocate it.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[Guid("5C545EE6-A81D-4BE2-B2CC-101D35FD2053")]
	[Description("A block tolerance object.")]
	public partial class GdtBlockTolerances : IGdtPersistance, IDisposable
	{
		/// <summary>
		/// Specifies which type of block tolerances are in effect.
		/// </summary>
		[ComVisible(true)]
		[Guid("C9A91020-7657-485F-927B-72D5B2FE9D54")]
        [Description("Specifies which type of block tolerances are in effect.")]
        public enum GdtBlockToleranceType
		{
			/// <summary>
			/// Stored in the native state as an int and persisted as that int, so the position of
			/// each member is its saved value; ASMEInch is 0 and is also the getter's fallback when
			/// detached.
			/// </summary>
			ASMEInch,
			ISO2768,
			GeneralBlock
		}

		/// <summary>
		/// Specifies the ISO 2768 dimension type for extracting tolerance information.
		/// </summary>
		[ComVisible(true)]
		[Guid("AA69B636-663E-45A3-9B05-2132D7043A1C")]
        [Description("Specifies the ISO 2768 dimension type for extracting tolerance information.")]
        public enum GdtISO2768DimensionType
		{
			/// <summary>
			/// The int value of each member selects which table the native state's Table,
			/// SetTolerance and ClearOverride calls work on.
			/// </summary>
			Linear,
			Chamfer,
			Angular
		}

		/// <summary>
		/// Specifies the part type for ISO 2768 block tolerances.
		/// </summary>
		[ComVisible(true)]
		[Guid("B5FDCDF2-3978-42F2-9D2E-B8E705DC650F")]
        [Description("Specifies the part type for ISO 2768 block tolerances.")]
        public enum GdtISO2768PartType
		{
			/// <summary>
			/// Persisted as its int value (Fine = 0 through VeryCourse = 3), so reordering members
			/// would change how saved data loads.
			/// </summary>
			Fine,
			Medium,
			Course,
			VeryCourse
		}

		/// <summary>
		/// Owned by this instance: set once by the constructor, and set back to null by DisposeImpl
		/// before the native object is released.
		/// </summary>
		internal unsafe CGDTBlockTolerances *m_pCGDTBlockTolerances;

		public unsafe GdtBlockTolerances()
		{
			// The 112-byte size must match the size passed to delete below and to ReleaseObject in
			// DisposeImpl.
			CGDTBlockTolerances *memory = (CGDTBlockTolerances *) Module1.@new(112ul);
			// Stays false only if ConstructBlockTolerances throws, which makes the finally block
			// free the raw memory instead of leaking it.
			bool constructed = false;
			CGDTBlockTolerances *instance;

			try
			{
				if(memory != null)
				{
					instance = Module1.ConstructBlockTolerances(memory);
				}
				else
				{
					// If the allocation gave null, the wrapper stays detached and every property
					// returns its default.
					instance = null;
				}

				constructed = true;
			}
			finally
			{
				if(!constructed)
				{
					Module1.delete(memory, 112ul);
				}
			}

			// Assigned only after construction has completed, so the field never points at
			// half-built memory.
			m_pCGDTBlockTolerances = instance;
		}

		/// <summary>
		/// The state of the attached native block tolerances, null while detached.
		/// </summary>
		private unsafe global::GDTAnalysis.BlockTolerancesState BlockTolerancesState
		{
			// Fetched again on every access, so each getter and setter sees the state currently
			// attached to the pointer.
			get { return Module1.GetState<global::GDTAnalysis.BlockTolerancesState>(m_pCGDTBlockTolerances); }
		}

		[Description("Specifies which type of block tolerances are in effect.")]
		public GdtBlockToleranceType BlockToleranceType
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				// The stored int is cast without a range check, so a value outside 0 to 2 comes
				// back as an undefined enum value.
				return state != null ? (GdtBlockToleranceType)state.BlockToleranceType : GdtBlockToleranceType.ASMEInch;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				// When detached the assignment is dropped silently, with no exception.
				if (state != null)
					state.BlockToleranceType = (int)value;
			}
		}

		[Description("The number of decimal places of the one place linear block tolerance.")]
		public int Linear1Places
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				// Same pattern as every property below: 0 or 0.0 when detached, otherwise the
				// native field.
				return state != null ? state.Linear1Places : 0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.Linear1Places = value;
			}
		}

		[Description("The number of decimal places of the two place linear block tolerance.")]
		public int Linear2Places
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				return state != null ? state.Linear2Places : 0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.Linear2Places = value;
			}
		}

		[Description("The number of decimal places of the three place linear block tolerance.")]
		public int Linear3Places
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				return state != null ? state.Linear3Places : 0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.Linear3Places = value;
			}
		}

		[Description("The angular block tolerance.")]
		public double Angular
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				// Maps to the native AngularTolerance field, which is persisted under the name
				// "Angular".
				return state != null ? state.AngularTolerance : 0.0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.AngularTolerance = value;
			}
		}

		[Description("The one place linear block tolerance.")]
		public double Linear1
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				return state != null ? state.Linear1 : 0.0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.Linear1 = value;
			}
		}

		[Description("The two place linear block tolerance.")]
		public double Linear2
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				return state != null ? state.Linear2 : 0.0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.Linear2 = value;
			}
		}

		[Description("The three place linear block tolerance.")]
		public double Linear3
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				return state != null ? state.Linear3 : 0.0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.Linear3 = value;
			}
		}

		[Description("The general linear block tolerance.")]
		public double GeneralBlockLinear
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				return state != null ? state.GeneralBlockLinear : 0.0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.GeneralBlockLinear = value;
			}
		}

		[Description("The general angular block tolerance.")]
		public double GeneralBlockAngular
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				return state != null ? state.GeneralBlockAngular : 0.0;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.GeneralBlockAngular = value;
			}
		}

		[Description("Specifies the part type for ISO 2768 block tolerances.")]
		public GdtISO2768PartType ISO2768PartType
		{
			get
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				// Fine is the fallback part type when detached.
				return state != null ? (GdtISO2768PartType)state.ISO2768PartType : GdtISO2768PartType.Fine;
			}
			set
			{
				global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
				if (state != null)
					state.ISO2768PartType = (int)value;
			}
		}

		[Description("Returns the number of rows of the ISO 2768 table for the dimension type.")]
		public int GetISO2768NbTableEntries(GdtISO2768DimensionType type)
		{
			global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
			// Each row of the returned table is one range; a detached object reports 0 rows, so
			// GetDoubles writes no rows and LoadObject builds empty name arrays.
			return state != null ? state.Table((int) type).Length : 0;
		}

		/// <summary>
		/// The upper end of the range and the tolerance of one row of the ISO 2768 table for the
		/// dimension type; false for a row that does not exist.
		/// </summary>
		private bool GetISO2768Tolerance(GdtISO2768DimensionType type, int index, ref double to, ref double tol)
		{
			global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
			// Column 0 of a row is the upper end of the range and column 1 its tolerance, so each
			// row needs at least two entries.
			double[][] table = state != null ? state.Table((int) type) : null;
			// A missing table or an index outside 0 to Length-1 returns false and leaves the ref
			// arguments unchanged.
			if(table == null || index < 0 || index >= table.Length)
			{
				return false;
			}
			to = table[index][0];
			tol = table[index][1];
			return true;
		}

		[Description("Overrides one row of the ISO 2768 table for the dimension type with the upper end of the range and its tolerance.")]
		public void SetISO2768Tolerance(GdtISO2768DimensionType type, int index, double to, double tol)
		{
			global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
			if(state != null)
			{
				// The index is passed on unchecked; LoadObject only calls this with indices below
				// the row count it read.
				state.SetTolerance((int) type, index, to, tol);
			}
		}

		[Description("Removes the overrides of the ISO 2768 table for the dimension type, so the table of the part type applies again.")]
		public void ClearISO2768Override(GdtISO2768DimensionType type)
		{
			global::GDTAnalysis.BlockTolerancesState state = BlockTolerancesState;
			if(state != null)
			{
				state.ClearOverride((int) type);
			}
		}

		/// <summary>
		/// The only version LoadObject accepts; data saved under any other number is rejected.
		/// </summary>
		private static int m_version = 1;

		#region IGdtPersistance Members

		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			// No string values are saved, so the result is always empty.
			GdtPersistancePairCollection collection = new GdtPersistancePairCollection();

			return collection;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection collection = new GdtPersistancePairCollection();

			// These names are the exact strings LoadObject compares against; renaming one here
			// without renaming it there would stop that value from loading.
			collection.Add(new GdtPersistancePair("Linear1Places", Linear1Places));
			collection.Add(new GdtPersistancePair("Linear2Places", Linear2Places));
			collection.Add(new GdtPersistancePair("Linear3Places", Linear3Places));
			// Enums are saved as their int value and cast back in LoadObject.
			collection.Add(new GdtPersistancePair("BlockToleranceType", (int) BlockToleranceType));
			collection.Add(new GdtPersistancePair("ISO2768PartType", (int) ISO2768PartType));

			return collection;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection collection = new GdtPersistancePairCollection();

			collection.Add(new GdtPersistancePair("Angular", Angular));
			collection.Add(new GdtPersistancePair("Linear1", Linear1));
			collection.Add(new GdtPersistancePair("Linear2", Linear2));
			collection.Add(new GdtPersistancePair("Linear3", Linear3));
			collection.Add(new GdtPersistancePair("GeneralBlockLinear", GeneralBlockLinear));
			collection.Add(new GdtPersistancePair("GeneralBlockAngular", GeneralBlockAngular));

			// Every row of the three ISO 2768 tables in effect, under the indexed names
			// LoadObject reads back ("ISO2768LinearTo0", "ISO2768LinearTol0", ...).
			string[] names = { "Linear", "Chamfer", "Angular" };
			// Paired with names by position; for t = 1 the chamfer table is read and its rows
			// saved as "ISO2768ChamferTo0", "ISO2768ChamferTol0" and so on.
			GdtISO2768DimensionType[] types = { GdtISO2768DimensionType.Linear, GdtISO2768DimensionType.Chamfer, GdtISO2768DimensionType.Angular };
			for(int t = 0; t < types.Length; t++)
			{
				int nbEntries = GetISO2768NbTableEntries(types[t]);
				for(int i = 0; i < nbEntries; i++)
				{
					double to = 0.0;
					double tol = 0.0;
					// The return value is not checked; i stays below the count read just above, so
					// the row is there unless the table changes in between.
					GetISO2768Tolerance(types[t], i, ref to, ref tol);
					// For row 2 of the linear table this writes "ISO2768LinearTo2" and
					// "ISO2768LinearTol2".
					collection.Add(new GdtPersistancePair("ISO2768" + names[t] + "To" + i.ToString(), to));
					collection.Add(new GdtPersistancePair("ISO2768" + names[t] + "Tol" + i.ToString(), tol));
				}
			}

			return collection;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			// No features are referenced, so the result is always empty.
			GdtPersistancePairCollection collection = new GdtPersistancePairCollection();

			return collection;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			// No annotations are referenced, so the result is always empty.
			GdtPersistancePairCollection collection = new GdtPersistancePairCollection();

			return collection;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			// No related objects are kept, so the result is always empty.
			GdtPersistancePairCollection collection = new GdtPersistancePairCollection();

			return collection;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Adds nothing and hands back the same collection it received.
			return current;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			// Adds nothing and hands back the same collection it received.
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version,
			GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features,
			GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{
			// Returns before any property changes, so a rejected load leaves the object as it was.
			if(version != m_version)
			{
				return false;
			}
			
			GdtPersistancePair pair;

			int count = 0;

			if(integers != null)
			{
				// Unknown names are skipped; each matched value is unboxed with (Int32), which
				// throws if the stored object is not a boxed int.
				for(int index = 0; index < integers.Count; index++)
				{
					pair = integers[index];

					if(pair.Name.CompareTo("Linear1Places") == 0)
					{
						count++;
						Linear1Places = (Int32) pair.NamedObject;
					}
					else if(pair.Name.CompareTo("Linear2Places") == 0)
					{
						count++;
						Linear2Places = (Int32) pair.NamedObject;
					}
					else if(pair.Name.CompareTo("Linear3Places") == 0)
					{
						count++;
						Linear3Places = (Int32) pair.NamedObject;
					}
					else if(pair.Name.CompareTo("BlockToleranceType") == 0)
					{
						count++;
						BlockToleranceType = (GdtBlockToleranceType) (Int32) pair.NamedObject;
					}
					else if(pair.Name.CompareTo("ISO2768PartType") == 0)
					{
						count++;
						ISO2768PartType = (GdtISO2768PartType) (Int32) pair.NamedObject;
					}

					// Counts matches, not distinct names, so repeated entries also bring the loop
					// to an early stop after five.
					if(count >= 5)
					{
						break;
					}
				}
			}

			// Load the default ISO 2768 table by using the ClearISO2768Override method.
			//
			ClearISO2768Override(GdtISO2768DimensionType.Linear);
			// Runs after the integer loop, so ISO2768PartType is already loaded when the three
			// tables are reset and their row counts read.
			ClearISO2768Override(GdtISO2768DimensionType.Angular);
			ClearISO2768Override(GdtISO2768DimensionType.Chamfer);

			// First count the ISO 2768 entries associated with each tolerance range...
			//
			int nbLinearEntries = GetISO2768NbTableEntries(GdtISO2768DimensionType.Linear);

			// The expected names per row; an index beyond the row count has no name here, so
			// "ISO2768LinearTo7" in a six-row table is ignored.
			string[] linToArray = new string[nbLinearEntries];
			string[] linTolArray = new string[nbLinearEntries];

			double[] linToD = new double[nbLinearEntries];
			double[] linTolD = new double[nbLinearEntries];

			int i;

			for(i = 0; i < nbLinearEntries; i++)
			{
				linToArray[i] = "ISO2768LinearTo" + i.ToString();
				linTolArray[i] = "ISO2768LinearTol" + i.ToString();

				// Double.MaxValue marks "not found"; a saved value of exactly Double.MaxValue is
				// therefore treated as missing.
				linToD[i] = Double.MaxValue;
				linTolD[i] = Double.MaxValue;
			}

			// Same preparation for the angular table as for the linear one above.
			int nbAngularEntries = GetISO2768NbTableEntries(GdtISO2768DimensionType.Angular);

			string[] angToArray = new string[nbAngularEntries];
			string[] angTolArray = new string[nbAngularEntries];

			double[] angToD = new double[nbAngularEntries];
			double[] angTolD = new double[nbAngularEntries];

			for(i = 0; i < nbAngularEntries; i++)
			{
				angToArray[i] = "ISO2768AngularTo" + i.ToString();
				angTolArray[i] = "ISO2768AngularTol" + i.ToString();

				angToD[i] = Double.MaxValue;
				angTolD[i] = Double.MaxValue;
			}

			// Same preparation for the chamfer table.
			int nbChamferEntries = GetISO2768NbTableEntries(GdtISO2768DimensionType.Chamfer);

			string[] chamToArray = new string[nbChamferEntries];
			string[] chamTolArray = new string[nbChamferEntries];
			
			double[] chamToD = new double[nbChamferEntries];
			double[] chamTolD = new double[nbChamferEntries];

			for(i = 0; i < nbChamferEntries; i++)
			{
				chamToArray[i] = "ISO2768ChamferTo" + i.ToString();
				chamTolArray[i] = "ISO2768ChamferTol" + i.ToString();

				chamToD[i] = Double.MaxValue;
				chamTolD[i] = Double.MaxValue;
			}		

			if(doubles != null)
			{
				// There is no early exit here, so when a name appears twice the later value wins.
				for(int z = 0; z < doubles.Count; z++)
				{
					pair = doubles[z];
					
					// ASME Block Tolerances
					if(pair.Name.CompareTo("Angular") == 0)
					{
						// Each value is unboxed with (Double), which throws if the stored object
						// is not a boxed double.
						Angular = (Double) pair.NamedObject;
					}
					else if(pair.Name.CompareTo("Linear1") == 0)
					{
						Linear1 = (Double) pair.NamedObject;
					}
					else if(pair.Name.CompareTo("Linear2") == 0)
					{
						Linear2 = (Double) pair.NamedObject;
					}
					else if(pair.Name.CompareTo("Linear3") == 0)
					{
						Linear3 = (Double) pair.NamedObject;
					}
					// Basic ISO 2768 Block Tolerances
					else if(pair.Name.CompareTo("GeneralBlockLinear") == 0)
					{
						GeneralBlockLinear = (Double) pair.NamedObject;
					}
					else if(pair.Name.CompareTo("GeneralBlockAngular") == 0)
					{
						GeneralBlockAngular = (Double) pair.NamedObject;
					}
					else
					{
						// This is the beginning of the code that loads all the indexed
						// ISO 2768 To and Tol values.
						//
						int idx = Array.IndexOf(linToArray, pair.Name);

						// Array.IndexOf compares strings for equality, and the row index in the
						// name equals the array index, so "ISO2768LinearTo3" stores into
						// linToD[3].
						if(idx >= 0)
						{
							double linToLoaded = (Double) pair.NamedObject;

							linToD[idx] = linToLoaded;
						}
						else
						{
							// The six name arrays hold distinct strings, so the order of these
							// lookups does not change which slot a value lands in.
							idx = Array.IndexOf(angToArray, pair.Name);

							if(idx >= 0)
							{
								double angToLoaded = (Double) pair.NamedObject;
								
								angToD[idx] = angToLoaded;
							}
							else
							{
								idx = Array.IndexOf(chamToArray, pair.Name);

								if(idx >= 0)
								{
									double chamToLoaded = (Double) pair.NamedObject;

									chamToD[idx] = chamToLoaded;
								}
								else
								{
									idx = Array.IndexOf(linTolArray, pair.Name);

									if(idx >= 0)
									{
										double linTolLoaded = (Double) pair.NamedObject;

										linTolD[idx] = linTolLoaded;
									}
									else
									{
										idx = Array.IndexOf(angTolArray, pair.Name);

										if(idx >= 0)
										{

											double angTolLoaded = (Double) pair.NamedObject;

											angTolD[idx] = angTolLoaded;
										}
										else
										{
											idx = Array.IndexOf(chamTolArray, pair.Name);

											if(idx >= 0)
											{
												double chamTolLoaded = (Double) pair.NamedObject;

												chamTolD[idx] = chamTolLoaded;
											}
										}
									}
								}
							}
						}
						//
						// This is the end of the code that loads all the indexed
						// ISO 2768 To and Tol values.
					}
				}
			}

			// Now apply overrides but only where both the To and Tol doubles were found.
			// ISO 2768 Tolerance Sheet Overrides (Linear)
			//
			for(i = 0; i < linToArray.Length; i++)
			{
				// A row is overridden only when both halves were loaded; if "ISO2768LinearTo3" is
				// present but "ISO2768LinearTol3" is not, row 3 keeps the value set by the reset.
				double linTo = linToD[i];

				if(linTo != Double.MaxValue)
				{
					double linTol = linTolD[i];

					if(linTol != Double.MaxValue)
					{
						// i is below the row count read after the reset, so it always names an
						// existing row.
						SetISO2768Tolerance(GdtISO2768DimensionType.Linear,
							i, linTo, linTol);	
					}
				}
			}

			// ISO 2768 Tolerance Sheet Overrides (Angular)
			//
			for(i = 0; i < angToArray.Length; i++)
			{
				// Same both-halves rule for the angular table.
				double angTo = angToD[i];

				if(angTo != Double.MaxValue)
				{
					double angTol = angTolD[i];

					if(angTol != Double.MaxValue)
					{
						SetISO2768Tolerance(GdtISO2768DimensionType.Angular,
							i, angTo, angTol);
					}
				}
			}

			// ISO 2768 Tolerance Sheet Overrides (Chamfer)
			//
			for(i = 0; i < chamToArray.Length; i++)
			{
				// Same both-halves rule for the chamfer table.
				double chamTo = chamToD[i];

				if(chamTo != Double.MaxValue)
				{
					double chamTol = chamTolD[i];

					if(chamTol != Double.MaxValue)
					{
						SetISO2768Tolerance(GdtISO2768DimensionType.Chamfer,
							i, chamTo, chamTol);
					}
				}
			}

			// Succeeds once the version matches, even if no names matched or the collections were
			// null.
			return true;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Releases the native block tolerances with the size it was allocated with.
		/// </summary>
		private unsafe void DisposeImpl()
		{
			// The pointer is copied and the field cleared before release, so afterwards the
			// wrapper is detached and properties return defaults; a second call passes null to
			// ReleaseObject.
			CGDTBlockTolerances* p = m_pCGDTBlockTolerances;
			m_pCGDTBlockTolerances = null;
			Module1.ReleaseObject(p, 112ul);
		}

		void DisposeImplFinalize()
		{
			DisposeImpl();
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in DisposeImpl, so the native object is released whichever way
			// disposal is reached.
			if (disposing)
			{
				DisposeImplFinalize();
			}
			else
			{
				DisposeImpl();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			// The native object has already been released at this point, so finalization is
			// suppressed.
			System.GC.SuppressFinalize(this);
		}

		#endregion
	}
}
