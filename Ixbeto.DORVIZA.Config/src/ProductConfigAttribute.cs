using System;

namespace Ixbeto.DORVIZA.Config
{
    /// <summary>
    /// This attribute determines if a product should update its core site content when its
    /// upgrade manager runs. Set the UpdateCore property to false to prevent the addin
    /// from updating the core site content when the user installs or upgrades it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true, Inherited=true)]
    public class ProductConfigAttribute : Attribute
    {
        /// <summary>
        /// The attribute is only a carrier: it stores both flags as given and applies no rule to
        /// them.
        /// </summary>
        private bool _updateCore;
        private bool _forceTemplateData;

        /// <summary>
        /// Both flags are required here; named-argument syntax on the attribute can still overwrite
        /// either one through the setters.
        /// </summary>
        public ProductConfigAttribute(bool updateCoreContent, bool forceTemplateData)
        {
            _updateCore = updateCoreContent;
            _forceTemplateData = forceTemplateData;
        }

        public bool UpdateCore
        {
            get 
            {
                return _updateCore;
            }
            set
            {
                _updateCore = value;
            }
        }

        public bool ForceTemplateData
        {
            get
            {
                return _forceTemplateData;
            }
            set
            {
                _forceTemplateData = value;
            }
        }
    }
}
