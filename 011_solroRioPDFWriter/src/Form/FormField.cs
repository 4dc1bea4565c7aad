/*
 * Describes the action a form field triggers. The base class answers every query with a neutral
 * default: null, empty string, zero, false or GetMethod. Each subclass fixes one ActionType in its
 * constructor and overrides only the getters for its own data. A reader first checks
 * GetActionType, then calls the getters that type fills; the others return the base defaults.
 */
using System;

namespace solroRio.PDFWriter.Form
{
    internal class FieldAction
    {
        private ActionType _event;

        internal FieldAction(ActionType evt) 
        {
            _event = evt;
        }

        internal virtual ActionType GetActionType() { return _event; }
        /// <summary>
        /// Base defaults: a null field list, GetMethod submit flags, empty strings, a null page and
        /// zero coordinates and zoom.
        /// </summary>
        internal virtual PdfField[] GetFields() { return null; }
        internal virtual FormSubmitFlags GetSubmitFlags() { return FormSubmitFlags.GetMethod; }
        internal virtual string GetUrl() { return string.Empty; }
        internal virtual bool IsInclude() { return false; }
        internal virtual Page GetPage() { return null; }
        internal virtual float GetLeft() { return 0; }
        internal virtual float GetTop() { return 0; }
        internal virtual float GetZoom() { return 0; }
        internal virtual string GetScript() { return string.Empty; }
        internal virtual string GetName() { return string.Empty; }
    }

    internal class JavaScriptAction : FieldAction 
    {
        private string _jsValue;

        internal JavaScriptAction(string JsValue) : base(ActionType.JavaScript) 
        {
            _jsValue = JsValue;
        }

        internal override string GetScript()
        {
            return _jsValue;
        }
    }

    internal class PageRegionAction : FieldAction 
    {
        private Page _hideInPage;
        private float _xValue;
        private float _yValue;
        private float _zoom;

        /// <summary>
        /// A GoTo action targeting a page, with the left and top position and zoom returned by
        /// GetLeft, GetTop and GetZoom.
        /// </summary>
        internal PageRegionAction(Page hideInPage, float xvalue, float yvalue, float zoom) : base(ActionType.GoTo) 
        {
            _hideInPage = hideInPage;
            _xValue = xvalue;
            _yValue = yvalue;
            _zoom = zoom;
        }

        internal override Page GetPage()
        {
            return _hideInPage;
        }

        internal override float GetLeft()
        {
            return _xValue;
        }

        internal override float GetTop()
        {
            return _yValue;
        }

        internal override float GetZoom()
        {
            return _zoom;
        }
    }

    internal class GotoUriAction : FieldAction 
    {
        private string _url;

        internal GotoUriAction(string value) : base(ActionType.Uri) 
        {
            _url = value;
        }

        internal override string GetUrl()
        {
            return _url;
        }
    }

    internal class NamedAction : FieldAction 
    {
        private string _name;

        internal NamedAction(string value) : base(ActionType.Named) 
        {
            _name = value;
        }

        internal override string GetName()
        {
            return _name;
        }
    }

    /// <summary>
    /// Submits the given fields to a URL using the given flags; GetUrl returns the URL passed here,
    /// not the empty base value.
    /// </summary>
    internal class SubmitFormAction : FieldAction 
    {
        private PdfField[] _fields;
        private FormSubmitFlags _formFlags;
        private string _pdfUrl;

        internal SubmitFormAction(string Url, FormSubmitFlags flags, PdfField[] fields) : base(ActionType.SubmitForm) 
        {
            _pdfUrl = Url;
            _formFlags = flags;
            _fields = fields;
        }            

        internal override PdfField[] GetFields()
        {
            return _fields;
        }

        internal override FormSubmitFlags GetSubmitFlags()
        {
            return _formFlags;
        }

        internal override string GetUrl()
        {
            return _pdfUrl;
        }
    }

    internal class ResetFieldsAction : FieldAction 
    {
        private bool _isReset;
        private PdfField[] _fields;

        /// <summary>
        /// A reset action whose flag is returned by IsInclude, together with the field list it
        /// applies to.
        /// </summary>
        internal ResetFieldsAction(bool isReset, PdfField[] fields) : base(ActionType.ResetForm) 
        {
            _isReset = isReset;
            _fields = fields;
        }

        internal override PdfField[] GetFields()
        {
            return _fields;
        }

        internal override bool IsInclude()
        {
            return _isReset;
        }
    }
}
