/*
 * Reads and writes the WebViewer's Report property as generated code at design time. Serialize
 * declares a field for the control in the class being generated and adds its event hookups. It
 * then appends an assignment of the form name.Report = new TypeName() built from the string held
 * in Report. Deserialize reverses this: it turns such an assignment back into the plain type-name
 * string and passes every other statement to the inherited statement deserializer.
 */
using solroRio.DataReports.Export;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Globalization;

namespace solroRio.DataReports.Web.Design
{
    public class WebViewerCodeDomSerializer : CodeDomSerializer
    {
        public WebViewerCodeDomSerializer()
        {

        }

        /// <summary>
        /// Any exception while walking the statements is swallowed and null returned, so a throwing
        /// statement also stops processing of the statements after it.
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            try
            {
                CodeStatementCollection statements = codeObject as CodeStatementCollection;
                if (statements != null)
                {
                    foreach (CodeStatement stmt in statements)
                    {
                        CodeAssignStatement report = stmt as CodeAssignStatement;
                        if (report != null)
                        {
                            // Assignments that are not recognised as a Report assignment fall back
                            // to the normal statement deserializer.
                            if (!DeserializeReport(manager, report))
                            {
                                DeserializeStatement(manager, stmt);
                            }
                        }
                        else
                        {
                            DeserializeStatement(manager, stmt);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return null;
        }


        /// <summary>
        /// Accepts only target.Report = new T(...) where target is a field or variable the manager
        /// knows, and returns false for any other shape so the caller handles it normally. Example:
        /// webViewer1.Report = new Reports.Sales() looks up webViewer1 and sets Report to the
        /// string "Reports.Sales" instead of creating the object.
        /// </summary>
        private bool DeserializeReport(IDesignerSerializationManager manager, CodeAssignStatement report)
        {
            if (!(report.Left is CodePropertyReferenceExpression))
            {
                return false;
            }

            CodePropertyReferenceExpression left = (CodePropertyReferenceExpression)report.Left;
            if (string.Compare(left.PropertyName, "Report", true, CultureInfo.InvariantCulture) != 0)
            {
                return false;
            }

            object targetObj = null;
            if (left.TargetObject is CodeFieldReferenceExpression)
            {
                string fieldName = ((CodeFieldReferenceExpression)left.TargetObject).FieldName;
                targetObj = manager.GetInstance(fieldName);
            }
            else if (left.TargetObject is CodeVariableReferenceExpression)
            {
                string varname = ((CodeVariableReferenceExpression)left.TargetObject).VariableName;
                targetObj = manager.GetInstance(varname);
            }

            if (targetObj == null)
            {
                return false;
            }

            if (!(report.Right is CodeObjectCreateExpression))
            {
                return false;
            }

            CodeObjectCreateExpression right = (CodeObjectCreateExpression)report.Right;

            // Returns true even when the target has no Report property, so the statement is then
            // consumed with no effect.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(targetObj)["Report"];
            if (prop != null)
            {
                prop.SetValue(targetObj, right.CreateType.BaseType);
            }

            return true;
        }

        /// <summary>
        /// Builds the statements in order: field declaration, event hookups, then the Report
        /// assignment. Returns null when any step throws, when the control has no Report property,
        /// or when that property is not typed as object. A value that is not a WebViewer throws
        /// inside the try and so also yields null.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            try
            {
                CodeStatementCollection statements = new CodeStatementCollection();
                Serialize(manager, statements, value);

                SerializeEvents(manager, statements, value, null);

                WebViewer control = value as WebViewer;
                if (control == null)
                {
                    throw new ArgumentException("WebViewerCodeDomSerializer_InvalidControl", "component");
                }

                PropertyDescriptor prop = TypeDescriptor.GetProperties(control)["Report"];
                if (prop == null)
                {
                    return null;
                }

                // WebViewerDesigner.PreFilterProperties gives the Report descriptor the type
                // object, which this check expects.
                if (prop.PropertyType != typeof(object))
                {
                    return null;
                }

                string val = prop.GetValue(control) as string;
                // Null, empty or whitespace-only values add no Report assignment.
                if (val != null && val.Trim() != string.Empty)
                {
                    CodePropertyReferenceExpression expr = new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(manager.GetName(control)), "Report");
                    CodeObjectCreateExpression oldExpr = new CodeObjectCreateExpression(new CodeTypeReference(val));
                    CodeAssignStatement report = new CodeAssignStatement(expr, oldExpr);
                    if (statements != null)
                    {
                        statements.Add(report);
                    }
                }

                return statements;
            }
            catch (Exception)
            {

            }
            return null;

        }

        /// <summary>
        /// Adds a field to the class declaration in the serialization context and no statements.
        /// The field is named by the manager and typed as the component's runtime type. Access is
        /// private unless a Modifiers property of type MemberAttributes gives another value.
        /// Nothing is added when the component has no name or no class declaration is in context.
        /// </summary>
        private void Serialize(IDesignerSerializationManager manager, CodeStatementCollection statements, object value)
        {
            CodeTypeDeclaration classType =
                (CodeTypeDeclaration)manager.Context[typeof(CodeTypeDeclaration)];

            string typeName = manager.GetName(value);
            if (typeName != null)
            {
                CodeTypeReference decl = new CodeTypeReference(value.GetType());

                // Create the field declaration
                if (classType != null)
                {
                    MemberAttributes attributes = MemberAttributes.Private;
                    PropertyDescriptor p = TypeDescriptor.GetProperties(value)["Modifiers"];
                    if (p != null && p.PropertyType == typeof(MemberAttributes))
                    {
                        attributes = (MemberAttributes)p.GetValue(value);
                    }

                    CodeMemberField field = new CodeMemberField(decl, typeName);
                    field.Attributes = attributes;
                    classType.Members.Add(field);
                }
            }
        }

        private CodeDomSerializer GetBaseSerializer(IDesignerSerializationManager manager)
        {
            return (CodeDomSerializer)manager.GetSerializer(typeof(System.ComponentModel.Component), typeof(CodeDomSerializer));
        }
    }
}
