/*
 * Hands both CodeDOM serialization and deserialization to the serializer that the design-time
 * serialization manager returns for the Component type, so a type using this serializer is written
 * and read as a plain component.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.CodeDom;
using solroRio.DataReports;
namespace solroRio.DataReports.Design
{
	public class ComponentCodeDomSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager,object codeObject)
		{
			return GetComponentSerializer(manager).Deserialize(manager, codeObject);
		}
		public override object Serialize(IDesignerSerializationManager manager,object value)
		{
			return GetComponentSerializer(manager).Serialize(manager, value);
		}
		/// <summary>
		/// Looked up on each call, and cast straight to CodeDomSerializer, so the manager must
		/// supply one for Component.
		/// </summary>
		private CodeDomSerializer GetComponentSerializer(IDesignerSerializationManager manager)
		{
			return (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer));
		}
	}
}
