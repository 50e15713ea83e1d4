/*
 * Loads objects of a caller-given type from XML held in a string, a plain file or a compressed
 * file, and writes objects back out as plain or compressed XML files. The load paths validate
 * against an XSD read from this assembly's embedded resources. They report any failure by
 * returning null. ReadCompressedXmlFromFile and the two writers instead rethrow failures as an
 * Exception carrying the inner message. LoadXml(filename) first tries the file as compressed data
 * and only then as plain XML. Every path reaches the shared LoadXml(object, ...) or builds its own
 * XmlSerializer.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using System.Reflection;

using System.Windows.Forms;

using DriveSupport.Downloads;


namespace DriveSupport
{
	/// <summary>
	/// This class has common methods for loading and saving mannaged resources
	/// from/to XML files. The methods shouls be called by other classes
	/// to avaioid duplicating this type of functionality.
	/// </summary>
	public class XmlUtils
	{
		/// <summary>
		/// The string is wrapped in a StringReader so the shared loader can tell it apart from a
		/// byte stream. Any exception, including a missing schema resource, becomes null, and the
		/// reader is closed either way.
		/// </summary>
		public object LoadXmlFromString(string xmlData, string xmlNamespace, string schemaFilename, Type xmlType)
		{
			StringReader reader = new StringReader(xmlData);

			try {
				return LoadXml(reader, xmlNamespace, schemaFilename, xmlType);
			} catch {
				return null;
			} finally {
				reader.Close();
			}		
		}

		public object LoadXml(string filename, string xmlNamespace, string schemaFilename, Type xmlType)
		{
			// First Attempt to load as a compressed XML Stream 
			object compressObj = LoadCompressedXml(filename, xmlNamespace, schemaFilename, xmlType);
			// A null here covers a missing file, data that fails to decompress and invalid XML
			// alike, so each of these leads to a second read of the same file as plain XML.
			if (compressObj != null)
				return compressObj;

			// Else try an uncompressed XML...
			FileStream fstream = null;

			try {
				// FileMode.Open throws for a missing file, which the catch turns into null.
				fstream = new FileStream(filename, FileMode.Open);
				return LoadXml(fstream, xmlNamespace, schemaFilename, xmlType);
			} catch {
				return null;
			} finally {
				if (fstream != null)
					fstream.Close();
			}
		}

		public object LoadCompressedXml(string filename, string xmlNamespace, string schemaFilename, Type xmlType)
		{
			FileStream fstream = null;

			try {
				fstream = new FileStream(filename, FileMode.Open);
				// The decompressed result goes through the object overload, which checks its
				// runtime type to choose a reader.
				return LoadXml(CompressionUtils.Decompress(fstream), xmlNamespace, schemaFilename, xmlType);
			} catch {
				return null;
			} finally {
				if (fstream != null)
					fstream.Close();
			}
		}

		public object LoadXml(object dataStream, string xmlNamespace, string schemaFilename, Type xmlType)
		{
			XmlReader reader = null;

			// schemaFilename must be a manifest resource name in the executing assembly, not a
			// path on disk.
			Stream schemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(schemaFilename);
			if (schemaStream == null)
			{
				// This throw sits outside the try, so this overload throws rather than returning
				// null. The public wrappers above catch it.
				throw new Exception("Unable to load the XSD file");
			}
			try
			{

				XmlReader    schemaReader  = XmlReader.Create(schemaStream);

				XmlSchemaSet schemaSet = new XmlSchemaSet();
				// The schema is registered under xmlNamespace, so documents must use that target
				// namespace to validate.
				schemaSet.Add(xmlNamespace, schemaReader);

				XmlReaderSettings settings = new XmlReaderSettings();
				settings.ValidationType      = ValidationType.Schema;
				settings.Schemas             = schemaSet;
				// With a handler attached, validation errors go to the handler, which raises
				// an exception for them. Deserialization stops at the first error.
				settings.ValidationEventHandler += loadXml_ValidationEventHandler;

				// A StringReader goes to the TextReader overload. Anything else is cast with as
				// Stream.
				if (dataStream is StringReader) {
					reader = XmlReader.Create((dataStream as StringReader), settings);
				} else {
					reader = XmlReader.Create(dataStream as Stream, settings);
				}

				// Now attempt to load and validate the main XML file
				XmlSerializer serializer = new XmlSerializer(xmlType);
				// Validation runs while the serializer reads. A schema error thrown by the handler
				// ends up in the empty catch below, so the caller gets null.
				return (serializer.Deserialize(reader));
			}
			catch
			{
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
			return null;
		}

		/// <summary>
		/// Reads the whole file into memory, decompresses it and deserializes it without adding any
		/// schema.
		/// </summary>
		public object ReadCompressedXmlFromFile( string filePath, Type xmlType) 
		{		
			XmlReader reader = null;

			MemoryStream ms = new MemoryStream();

			try 
			{
				FileStream fs = new FileStream(filePath, FileMode.Open);

				byte[] buffer = new byte[fs.Length];

				fs.Read(buffer, 0, (int) fs.Length);
				fs.Close();		

				// Decompress
				byte[] decomp = CompressionUtils.Decompress(buffer);

				// Write (uncompressed) data to memory 
				ms.Write(decomp,0,decomp.Length);
				// Rewinding is required because the write left the position at the end, and the
				// reader would otherwise see no data.
				ms.Position = 0;

				XmlReaderSettings settings = new XmlReaderSettings();
				settings.ValidationType  = ValidationType.Schema;
				reader = XmlReader.Create(ms, settings);

				XmlSerializer serializer = new XmlSerializer(xmlType);
				object objeto_cargado = serializer.Deserialize(reader);


				return objeto_cargado;
			} 
			catch (Exception exc)
			{
				throw new Exception("There was an error marshalling the XML to file: " + exc.Message);
			}
			finally 
			{
				if (reader != null)
					reader.Close();
			}

		}


		public void WriteXmlToFile(Object xmlData, Type xmlType, string filePath)
		{		
			XmlWriter writer = null;

			try 
			{
			  XmlWriterSettings conformanceSettings = CreateCommonXmlWriterSettings();
			  // Creating the writer from a path creates the file or overwrites an existing one.
			  writer = XmlWriter.Create(filePath, conformanceSettings);

			  XmlSerializer serializer = new XmlSerializer(xmlType);
			  serializer.Serialize(writer, xmlData);

			}
			catch (Exception exc) 
			{
				throw new Exception("There was an error marshalling the XML to file: " + exc.Message);
			} 
			finally 
			{
				if (writer != null)
				  writer.Close();
			}
		}

		public void WriteCompressedXmlToFile(Object xmlData, Type xmlType, string filePath) 
		{		
			XmlWriter writer = null;
			MemoryStream memoryStream = new MemoryStream();     // the stream will not be closed

			try 
			{
				XmlWriterSettings conformanceSettings = CreateCommonXmlWriterSettings();
				writer = XmlWriter.Create(memoryStream, conformanceSettings);

				XmlSerializer serializer = new XmlSerializer(xmlType);
				serializer.Serialize(writer, xmlData);
				// Rewinding after serialization lets the Read below copy the whole document into
				// the buffer.
				memoryStream.Seek(0, SeekOrigin.Begin);

				// Read the Stream into a byte buffer
				byte[] buffer = new byte[memoryStream.Length];
				memoryStream.Read(buffer, 0, buffer.Length);

				// Compress the byte buffer and then write to file
				byte[] comp = CompressionUtils.Compress(buffer);
				// FileMode.Create truncates any existing file before the compressed bytes are
				// written.
				FileStream fs = new FileStream(filePath, FileMode.Create);
				fs.Write(comp,0,comp.Length);
				fs.Close();	
			}
			catch (Exception exc) 
			{
				throw new Exception("There was an error marshalling the XML to file: " + exc.Message);
			} 
			finally 
			{
				if (writer != null)
					writer.Close();
			}
		}


		/// <summary>
		/// Both writers share these settings: indented UTF-8 output, an XML declaration, and a
		/// single well-formed document.
		/// </summary>
		protected XmlWriterSettings CreateCommonXmlWriterSettings()
		{
			// Set some configuration settings for the XML writer.
			XmlWriterSettings conformanceSettings =  new XmlWriterSettings();
			conformanceSettings.Indent = true;
			conformanceSettings.Encoding = System.Text.Encoding.UTF8;
			conformanceSettings.ConformanceLevel = ConformanceLevel.Document;
			conformanceSettings.OmitXmlDeclaration = false;
			return conformanceSettings;
		}

		private void loadXml_ValidationEventHandler(object sender, ValidationEventArgs e)
		{
			string message = "validation error";
			// Warnings only build the message and are then ignored. Only Error severity stops the
			// read.
			if (e.Exception != null)
			{
				message += string.Format("Severity {0} Line {1} Position {2} Message: {3}", e.Severity, e.Exception.LineNumber, e.Exception.LinePosition, e.Exception.Message);
			}
			if (e.Severity == XmlSeverityType.Error)
				throw new XmlSchemaException(message, e.Exception);
		}


	}
}
