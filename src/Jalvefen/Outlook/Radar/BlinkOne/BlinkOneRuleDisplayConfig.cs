/*
 * Holds a rule's BlinkOne pattern, which is an ordered list of color and duration steps. It
 * converts the pattern to and from XML shaped as BlinkOne/Pattern/Preset, with color and
 * durationMS attributes. It also builds the editor view and hands this same instance to that
 * view's view model, so edits change this object's list directly.
 */
using Jalvefen.Outlook.Radar.BlinkOne.Views;
using Jalvefen.SlickSchedule.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.Outlook.Radar.BlinkOne.Hardware;

namespace Jalvefen.Outlook.Radar.BlinkOne
{
    public class BlinkOneRuleDisplayConfig : RadarRuleDisplayConfig
    {
        private IList<BlinkOneDevicePreset> _pattern;

        public virtual IList<BlinkOneDevicePreset> Pattern
        {
            get
            {
                return this._pattern;
            }
            set
            {
                this._pattern = value;
            }
        }

        public BlinkOneRuleDisplayConfig()
        {
            this._pattern = new List<BlinkOneDevicePreset>();
        }

        public BlinkOneRuleDisplayConfig(XElement config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            // The list is created before parsing, so a config that fails to parse still has an
            // empty, non-null pattern.
            this._pattern = new List<BlinkOneDevicePreset>();
            try
            {
                // A root not named BlinkOne, or a missing Pattern child, leaves the pattern empty.
                // A missing durationMS converts to 0 and a missing color gives a null Color. A
                // non-integer durationMS throws inside the enumeration that AddRange runs, and the
                // empty catch swallows it.
                if( config.Name.LocalName == "BlinkOne" && config.Element("Pattern") != null ){
                    var presets = config.Element("Pattern").Elements("Preset").Select(e => new BlinkOneDevicePreset()
                    {
                        Color = (string)e.Attribute("color"),
                        Milliseconds = Convert.ToInt32( (string)e.Attribute("durationMS") )
                    });
                    ((List<BlinkOneDevicePreset>)this._pattern).AddRange(presets);
                }
            }
            catch {
            }
        }

        public override XDocument AsXml()
        {
            // The root is always BlinkOne/Pattern, which is what the XML constructor reads back. A
            // null pattern writes an empty Pattern element.
            return new XDocument(new Object[]{
                    new XElement( "BlinkOne",
                        new XElement( "Pattern", this._pattern?.Select( p => new XElement("Preset", new Object[]{
                            new XAttribute("durationMS", p.Milliseconds),
                            new XAttribute("color", p.Color)
                        }))))
                });
        }

        public override Object CreateEditorControl()
        {
            var view = new BlinkOneConfigurationView();
            // If the view's DataContext is not a view model for this config type, the view is
            // returned without being bound to this object.
            var viewModel = view.DataContext as IViewModel<BlinkOneRuleDisplayConfig>;
            if (viewModel != null)
            {
                viewModel.Initialize(this);
            }
            return view;
        }

    }
}
