/*
 * Wraps one pattern step for editing. Color and Milliseconds are string properties that write
 * through to the shared preset object, and the IDataErrorInfo indexer validates them on demand. A
 * Milliseconds string that is not an integer is stored as int.MinValue, which the getter shows as
 * empty and the indexer reports as missing. Initialize must supply the preset before the indexer
 * is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Jalvefen.Outlook.Radar.BlinkOne.Hardware;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Prism.Mvvm;


namespace Jalvefen.Outlook.Radar.BlinkOne.ViewModels
{
    /// <summary>
    /// Edits one preset step. Reading an indexer column also sets Error to the errors of every
    /// column read so far, which the parent view model watches to total up errors.
    /// </summary>
    public class BlinkOneDevicePresetViewModel : BindableBase, IViewModel<BlinkOneDevicePreset>, IDataErrorInfo
    {
        protected string validationError = "";
        /// <summary>
        /// Keeps the last result for each column read, so Error reflects every column checked so
        /// far, not only the latest one.
        /// </summary>
        private readonly Dictionary<string, string> columnErrors = new Dictionary<string, string>();

        public string this[string columnName]
        {
            get {
                var error = "";

                switch (columnName)
                {
                    case "Color":
                        // Accepts # followed by exactly six hex digits in either case, such as
                        // #ff00AA. Anything else must match a field name of HtmlColorName,
                        // ignoring case. A null Color makes IsMatch throw.
                        Regex regex = new Regex("^#[0-9A-F]{6}$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                        if( !regex.IsMatch(this.Color) && 
                             typeof(ThingM.Blink1.ColorProcessor.HtmlColorName).GetField(Color, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase) == null ){
                            error = "An HTML color name or HEX string (#FFFFFF) is required.";
                        }
                        break;
                    case "Milliseconds":
                        // Only the int.MinValue marker from a failed parse counts as an error;
                        // zero and negative values pass.
                        if (this.Model.Milliseconds == int.MinValue)
                        {
                            error = "Milliseconds is required.";
                        }
                        break;
                }

                columnErrors[columnName] = error;
                // Joins the non-empty messages with spaces, so when both columns fail, Error holds
                // both sentences.
                this.Error = string.Join(" ", columnErrors.Values.Where(e => e.Length > 0));
                return error;
            }
        }

        private BlinkOneDevicePreset model;

        public string Milliseconds
        {
            get
            {
                if (this.Model?.Milliseconds == int.MinValue)
                {
                    return "";
                }
                // Returns null when there is no model.
                return Model?.Milliseconds.ToString();
            }
            set { 
                if( this.Model != null ){
                    int result;
                    // A failed parse, such as "abc" or a number too big for int, still replaces
                    // the stored value with the marker. The earlier valid value is lost and the
                    // field reads back as empty.
                    if (int.TryParse(value, out result)){
                        this.Model.Milliseconds = result;
                    }else{
                        this.Model.Milliseconds = int.MinValue;
                    }
                }
                // The change is raised even without a model.
                this.RaisePropertyChanged("Milliseconds");
            }
        }


        public string Color
        {
            get { return this.Model?.Color; }
            set {  if( this.Model != null ){
                    this.Model.Color = value;
                }
                this.RaisePropertyChanged("Color");
            }
        }
    
        public BlinkOneDevicePreset Model
        {
            get
            {
                return model;
            }
            private set
            {
                model = value;
            }
        }

        public string Error
        {
            get { return validationError; }
            // SetProperty raises Error only when the value changes. The extra call raises it on
            // every set, so the parent recounts its errors on each indexer read.
            set { SetProperty(ref validationError, value); 
                this.RaisePropertyChanged("Error");
            }
        }

        public void Initialize(BlinkOneDevicePreset model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            this.Model = model;
        }
    }
}
