namespace torneTec.ModelDesk.RoadGenerator.Data {

    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;

    using torneTec.CSMatIO.Io;
    using torneTec.CSMatIO.Types;
    using torneTec.ModelDesk.RoadGenerator.Data.Serialization;
    using torneTec.ModelDesk.RoadGenerator.Data.DefaultValues;


    /// <summary>
    /// Handler for value items.
    /// </summary>
    /// <typeparam name="V">Type of value item which is handled by this handler.</typeparam>
    [Serializable]
    public abstract class ValueItemHandler<V> : ItemHandler<double, V>
        where V : ValueItem, new() {
        /// <summary>
        /// Returns the name of a MAT-File structure.
        /// </summary>
        protected abstract string NameOfStructure { get; }
        
        /// <summary>
        /// Returns the name of the category (has to be 'Localized')
        /// </summary>
        protected abstract string NameOfCategory { get; }


        /// <summary>
        /// Returns the minimum item.
        /// </summary>
        public V MinValue {
            get {
                V[] Items = GetAllItems();

                // Set default value
                V MinItem = null;

                // An empty handler yields null rather than a default item.
                if(Items.Length <= 0)
                    return null;

                // Take the first one, if it exists
                MinItem = Items[0];

                // check all items if their value is below min items value
                for(int Index = 0; Index < Items.Length; Index++) {
                    // Strict comparison keeps the first item found when values tie.
                    if(MinItem != null && MinItem.Value > Items[Index].Value)
                        // Is new minimum
                        MinItem = Items[Index];
                }

                return MinItem;
            }
        }

        /// <summary>
        /// Returns the maximum item.
        /// </summary>
        public V MaxValue {
            get {
                V[] Items = GetAllItems();

                // Set default value
                V MaxItem = null;

                if(Items.Length <= 0)
                    return null;

                // Take the first one, if it exists
                MaxItem = Items[0];

                // check all items if their value is above max items value
                for(int Index = 0; Index < Items.Length; Index++) {
                    // Strict comparison keeps the first item found when values tie.
                    if(MaxItem != null && MaxItem.Value < Items[Index].Value)
                        // Is new maximum
                        MaxItem = Items[Index];
                }

                return MaxItem;
            }
        }


        /// <summary>
        /// Initializes a new instance of the ValueItemHandler<V> class.
        /// </summary>
        public ValueItemHandler() {
            // nothing to do here
        }


        /// <summary>
		/// Checks if placing an item at key will succeed.
        /// </summary>
        /// <param name="Key">Key to check</param>
        /// <returns>True if successful otherwise false.</returns>
        public override bool CanInsertItem(double Key) {
			// can't place item, if key is used already
			return !ContainsKey(Key);
		}

		/// <summary>
		/// Returns true, if a key is used in this handler.
		/// </summary>
		/// <param name="Key"></param>
		/// <returns>True, if key is used by this handler, otherwise false.</returns>
		public override bool ContainsKey(double Key) {
			// Lookup is tolerance-based through GetItem, so a key within MinimalDoubleValue of an
			// existing one counts as used.
			if(GetItem(Key) == null) {
                    return false;
            }

            return true;
		}

        /// <summary>
		/// Returns an item within this handler.
		/// </summary>
		/// <param name="Key"></param>
		/// <returns>Item if found otherwise null.</returns>
		public override V GetItem(double Key) {
            foreach(var Value in GetAllItems()) {
                // Doubles are matched within a tolerance instead of exactly. With a tolerance of
                // 1e-6, key 10.0000004 finds the item at 10.0. This is a linear scan, and the
                // first match in key order wins.
                if(Math.Abs(Value.Key - Key) <= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)
                    return Value;
            }

            return null;
		}

        /// <summary>
        /// Inserts a new item.
        /// </summary>
        /// <param name="Key">Key</param>
        /// <param name="Value">Item</param>
        /// <returns>True, if ok otherwise false</returns>
        public override bool Insert(double Key, V Value) {
            // negative values can't be placed into this handler
            if(Key < 0.0)
                return false;

            // insert item
            bool result = base.Insert(Key, Value);

            // Create links between items
            if(result) {
                // predecessors of new item
                V[] Predecessors = PredecessorsOfItem(Key);
                // Neighbours are searched after the base insert, which lets them be found around
                // the new key in the stored order.
                V[] Successors = SuccessorsOfItem(Key);

                // set links
                if(Predecessors != null && Predecessors.Length > 0) {
                    // The last predecessor is the nearest lower key. Relinking both directions
                    // splices the new item into the chain without leaving stale links.
                    Predecessors[Predecessors.Length - 1].Next = Value; // last predecessor's next item is new item
				    Value.Previous = Predecessors[Predecessors.Length - 1]; // new item's predecessor is last predecessor item
                } else {
                    Value.Previous = null; // no predecessor available
                }

                if(Successors != null && Successors.Length > 0) {
					// The first successor is the nearest higher key. Its Previous now points to
					// the new item instead of the old predecessor.
					Successors[0].Previous = Value; // first successor's predecessor is new item
                    Value.Next = Successors[0]; // new item's successor is first found.
                } else {
                    Value.Next = null; // no successor available
                }
            }

            return result;
        }

        /// <summary>
        /// Modifies the key of an item.
        /// </summary>
        /// <param name="OldKey">Old key</param>
        /// <param name="NewKey">New key</param>
        /// <returns>True, if ok, otherwise false</returns>
        public override bool ChangeKey(double OldKey, double NewKey) {
            // OldKey 0 is rejected, so the item at s = 0 (the road start) can never be moved. A
            // new key of 0 is still allowed.
            if(OldKey <= 0.0 || NewKey < 0.0)
				return false;

            return base.ChangeKey(OldKey, NewKey);
        }

        /// <summary>
        /// Removes an item and links its neighbours to each other.
        /// </summary>
        /// <param name="Key">Key</param>
        /// <returns>Removed item or null</returns>
        public override V Remove(double Key) {
            V Value = base.Remove(Key);

            if(Value != null) {
                if(Value.Previous != null)
                    Value.Previous.Next = Value.Next;
                if(Value.Next != null)
                    Value.Next.Previous = Value.Previous;
                Value.Previous = null;
                Value.Next = null;
            }

            return Value;
        }


        /// <summary>
        /// Removes all items (exception the first item, since it's the road start).
        /// </summary>
        public void RemoveAllValueItems() {
            // This works over a snapshot array, so Remove does not change the collection being
            // enumerated.
            V[] AllItems = GetAllItems();

            foreach(V Element in AllItems) {
                // Remove item, when key is not zero
                if(Element.Key != 0.0)
                    Remove(Element.Key);
            }
        }

        #region Insert & Generation ValueItems
        /// <summary>
        /// Interpolates a value for a point based on two predecessors'/successors' values.
        /// </summary>
        /// <param name="S">Point</param>
        /// <param name="IT">Interpolation type</param>
        /// <returns>Value at point s</returns>
        public V GenerateValueItem(double S, InterpolationTypes IT) {
            // negative points can't be calculated
            if(S < 0.0)
                return null;

            // find predecessor
           V Predecessor = SearchForKey(S);

            // SearchForKey supplies the item at or before S. Without one there is nothing to
            // extrapolate from, so null is returned.
            if(Predecessor == null)
                return null; // can't calculate value
            else {
                // check, if it is the first item
                V[] Successors = SuccessorsOfItem(S);
                
                // Past the last item the predecessor's value is held constant rather than
                // extrapolated.
                if(Successors.Length == 0) // there are no successors
                    return new V { Name = string.Empty, S = S, Value = Predecessor.Value };

                // The item found is itself the first successor, so there is no pair to interpolate
                // between and its value is copied.
                if(Predecessor == Successors[0]) // there is no predecessor before that
                    return new V { Name = string.Empty, S = S, Value = Predecessor.Value };
                
                // All three interpolation types currently produce linear interpolation.
                switch(IT) {
                    case InterpolationTypes.Linear:
                    case InterpolationTypes.Smooth:
                    case InterpolationTypes.Cubic: {
                            V Successor = Successors[0];
                            double ValueDifference = Successor.Value - Predecessor.Value;
                            double SDifference = Successor.S - Predecessor.S;
                            // This is the slope between the two neighbours. For example, (0 m,
                            // 2.0) and (10 m, 4.0) give a slope of 0.2, so S = 5 yields
                            // 2.0 + 5·0.2 = 3.0.
                            double Slope = ValueDifference / SDifference;

                            double DistanceFromPredecessor = S - Predecessor.S;
                            double ValueIncrease = DistanceFromPredecessor * Slope;

                            return new V { Name = string.Empty, S = S, Value = Predecessor.Value + ValueIncrease };
                        }
                }

            }

            // This is reached only for an interpolation type not listed in the switch.
            return null;
        }

        /// <summary>
        /// Inserts a new value by using the left/right predecessor and successor value.
        /// It will be interpolated.
        /// </summary>
        /// <param name="S">Insert point (param s)</param>
        /// <param name="IT">Type of interpolation</param>
        /// <returns>True if successful otherwise false.</returns>
        public bool InsertValueItem(double S, InterpolationTypes IT) {
            // generate a new interpolated item
            V NewItem = GenerateValueItem(S, IT);
            
            // A null generated item means S is negative or has no predecessor. Insert can still
            // fail if S is already a used key.
            if(NewItem == null)
                return false;
            else
                return Insert(S, NewItem);
        }
        #endregion

        #region Import & Export
        /// <summary>
        /// Exports item as MAT file.
        /// </summary>
        /// <param name="FilePath">Path of the file to write</param>
        /// <returns>True, if successful, otherwise false</returns>
        public bool ExportMATFile(string FilePath) {
            // Submit Begin of Export
            Messages.MessageHandling.SubmitExportStarted(NameOfCategory, FilePath);

            // Export to MAT-structure
            MLStructure CurrentStructure = Export();

            // Null is returned when there are no items. The failure message closes the export group.
            if(CurrentStructure == null || FilePath == null) {
                Messages.MessageHandling.SubmitExportFailed(string.Empty);
			    return false;
            }

            // Add version info
            CurrentStructure["Version", 0] = new MLDouble(string.Empty, new double[1][] { new double[1] { 1.0 } });

            // Write into MAT file
            try {
                List<MLArray> MLOutput = new List<MLArray>();
                MLOutput.Add(CurrentStructure);

                // This makes the written file carry a .mat extension.
                string FilenameWithExtension = SerializeHelper.FormatFilePath(FilePath, GeneralSettings.FileExtentionMatfile);
                new MatFileWriter(FilenameWithExtension, MLOutput, true);
                
                Messages.MessageHandling.SubmitExportSucceed();
                return true;
            } catch(IOException IOError) { // error during writing
                // The I/O catch must stay before the general Exception catch, or it would be
                // unreachable.
                Messages.MessageHandling.SubmitIOError(FilePath);
                Messages.MessageHandling.SubmitExportFailed(IOError.Message);
                return false;
            } catch(Exception Error) { // error because of settings
                Messages.MessageHandling.SubmitExportFailed(Error.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Imports item from MAT file.
        /// </summary>
        /// <param name="FileName">Path of the file to read</param>
        /// <returns>True, if successful, otherwise false</returns>
        public bool ImportMATFile(string FileName) {
            // Submit Begin of Import
            Messages.MessageHandling.SubmitImportStarted(NameOfCategory, FileName);

            V[] ValueItems = null;

            // Read MAT file
            try {
                // Only the first struct whose name matches NameOfStructure is used, and other
                // arrays are skipped.
                MatFileReader MATFile = new MatFileReader(FileName);

                // Key: s
                // Value: v
                foreach(MLArray CurrentArray in MATFile.Data) {
                    if(CurrentArray.IsStruct) {
                        MLStructure CurrentStructure = CurrentArray as MLStructure;

                        if(CurrentStructure != null && CurrentStructure.Name == NameOfStructure) {
                            ValueItems = Import(CurrentStructure);

                            // Import has already reported its own failure, so nothing further is
                            // sent here.
                            if(ValueItems == null)
                                return false;

                            break;
                        }
                    }
                }
            } catch(IOException IOError) { // error during reading
                Messages.MessageHandling.SubmitIOError(FileName);
                Messages.MessageHandling.SubmitImportFailed(IOError.Message);
                return false;
            } catch(Exception Error) { // error because of settings
                Messages.MessageHandling.SubmitImportFailed(Error.Message);
                return false;
            }
            
            // A null here means no struct with the expected name was found in the file.
            if(ValueItems == null) {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportStructureNotFound + ": '" + NameOfStructure + "'.");
                return false;
            }
            if(ValueItems.Length <= 0) {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportValueItemsShortS);
                return false;
            }

            // clear storage
            foreach(V CurrentItem in GetAllItems()) {
                // Remove detaches and unlinks the old items, so they keep no references into the
                // chain and their later changes do not reach this handler.
                Remove(CurrentItem.Key);
            }

            // load imported items
            foreach(V CurrentItem in ValueItems) {
                // Each Insert relinks Previous and Next, so the order of imported items does not
                // matter for the links. Negative s values are silently dropped by Insert.
                Insert(CurrentItem.Key, CurrentItem);
            }
            
            Messages.MessageHandling.SubmitImportSucceed();
            return true;
        }

        /// <summary>
        /// Fills a MAT structure with the value items.
        /// </summary>
        /// <returns>MAT structure</returns>
        protected virtual MLStructure Export() {
            V[] ValueItems = GetAllItems();

            // can't export empty items
            if(ValueItems.Length <= 0)
                return null;

            // Put the value items into MAT structures
            double[][] sTemp = new double[1][] { new double[ValueItems.Length] };

            // Convert S into MAT-Datatype
            for(int Index = 0; Index < ValueItems.Length; Index++) {
                // The values are written as 1×N row vectors, in ascending s order from
                // GetAllItems.
                sTemp[0][Index] = ValueItems[Index].S;
            }

            // Convert V into MAT-Datatype
            double[][] vTemp = new double[1][] { new double[ValueItems.Length] };

            for(int Index = 0; Index < ValueItems.Length; Index++) {
                vTemp[0][Index] = ValueItems[Index].Value;
            }

            // Store the values in a MatFile structure
            MLStructure CurrentStructure = new MLStructure(NameOfStructure, new int[] { 1, 1 });
            CurrentStructure["s", 0] = new MLDouble(string.Empty, sTemp);
            CurrentStructure["v", 0] = new MLDouble(string.Empty, vTemp);

            return CurrentStructure;
        }

        /// <summary>
        /// Imports item from MAT structure.
        /// </summary>
        /// <param name="CurrentStructure">MAT structure to be evaluated</param>
        /// <returns>Imported items if successful, otherwise null</returns>
        protected virtual V[] Import(MLStructure CurrentStructure) {
            if(CurrentStructure == null)
                return null;
            
            double[] sValues = null;
            double[] vValues = null;
            
            // expected parameters:
			// s = double-array[1][OptionalCount]
			// v = double-array[1][OptionalCount]

            MLDouble MATS = CurrentStructure["s"] as MLDouble;
            MLDouble MATV = CurrentStructure["v"] as MLDouble;

            // check input parameters
            if(MATS != null) {
                double[][] MATSValue = MATS.GetArray();
                
                // Empty arrays are left as null here. This follows the 1×N layout that Export
                // writes, 1×1 for a single item.
                if(MATSValue.Length == 1 && MATSValue[0].Length > 0) { // there is a valid array
                    sValues = MATSValue[0];
                }
            } else {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportMissingS);
                return null;
            }
            
            if(MATV != null) {
                double[][] MATVValue = MATV.GetArray();
                
                if(MATVValue.Length == 1 && MATVValue[0].Length > 0) { // there is a valid array
                    vValues = MATVValue[0];
                }
            } else {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportMissingV);
                return null;
            }

            // Check both values, they have to have the same length

            if(sValues == null) {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportValueItemsShortS);
                return null;
            }
            if(vValues == null || sValues.Length != vValues.Length) {
				// An empty v counts as a different length.
				Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportValueItemsDifferentStartAndValueLength);
                return null;
            }

            // dataset seems to be ok, so insert it
            List<V> ImportedItems = new List<V>();

            for(int Index = 0; Index < sValues.Length; Index++)
                ImportedItems.Add(new V { S = sValues[Index], Value = vValues[Index] });

            // convert into array
            V[] ValueItems = ImportedItems.ToArray();

            // check for duplicates
            SortedDictionary<double, V> Dict = new SortedDictionary<double, V>();

            // no duplicates found || no zero index found
            bool NoDuplicatesFound = true;
            bool ZeroFound = false;

            foreach(V Item in ValueItems) {
                // search for zero index
                if(Item.S == 0.0)
                    ZeroFound = true;

                // Positions within the tolerance of GetItem are one key, which Insert would refuse
                // the second time, so they count as duplicates.
                if(!Dict.Keys.Any(S => Math.Abs(S - Item.S) <= DefaultValue.Instance.GeneralSettings.MinimalDoubleValue)) {
                    Dict.Add(Item.S, Item);
                } else {
                    NoDuplicatesFound = false;
                }
            }

            // The dictionary is used only to detect duplicates. Its content is discarded, and the
            // returned items keep file order.
            Dict.Clear();

            // check zero index
            if(!ZeroFound) {
                // An item at s = 0 is required because it is the road start, which
                // RemoveAllValueItems and ChangeKey protect.
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportValueItemsMissingS0);
                return null;
            }

            if(!NoDuplicatesFound) {
                Messages.MessageHandling.SubmitImportFailed(Properties.Resources.ImportValueItemsDuplicateS);
                return null;
            }

            return ValueItems;
        }
        #endregion

        #region Offset Handling
		/// <summary>
		/// Offsets all value items.
		/// </summary>
		public void ApplyOffset(double Offset) {
			foreach(V Value in Items) {
				// Only the values are shifted and the keys are untouched. For example, an offset
				// of −0.5 turns slopes 2.0 and 3.0 into 1.5 and 2.5.
				Value.Value += Offset;
			}
		}
        #endregion
    }
}
