// Replaces Polenter.Serialization.SharpSerializer: the object graph goes through DataContractSerializer
// (shared references kept), as XML text (binary false) or binary XML (true), inside a root naming its type.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Polenter.Serialization
{
	/// <summary>
	/// The root records the object's assembly-qualified type name, which Deserialize reads back to
	/// build its serializer, so writer and reader must share the binary setting.
	/// </summary>
	public class SharpSerializer
	{
		private readonly bool binary;

		public SharpSerializer(bool binarySerialization)
		{
			binary = binarySerialization;
		}

		public void Serialize(object data, Stream stream)
		{
			using (XmlWriter w = binary ? XmlDictionaryWriter.CreateBinaryWriter(stream, null, null, false) : XmlWriter.Create(stream, new XmlWriterSettings { Indent = true })) {
				w.WriteStartElement("SharpSerializer");
				w.WriteAttributeString("type", data.GetType().AssemblyQualifiedName);
				ContractFor(data.GetType()).WriteObject(w, data);
				w.WriteEndElement();
			}
		}

		public object Deserialize(Stream stream)
		{
			XmlReader r = binary ? XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max) : XmlReader.Create(stream);
			r.MoveToContent();
			Type type = Type.GetType(r.GetAttribute("type"), true);
			r.ReadStartElement();
			return ContractFor(type).ReadObject(r);
		}

		private static DataContractSerializer ContractFor(Type type)
		{
			return new DataContractSerializer(type, new DataContractSerializerSettings { PreserveObjectReferences = true });
		}
	}
}
