/*
 * Maps the news XML: a NewsContainer root with News elements, each holding Paragraph elements plus
 * date and relevance attributes.
 */
using System;
using System.Xml.Serialization;

[XmlRoot("NewsContainer")]
public class CoreNewsEntryContainer{
	
	[XmlElement("News")]
	public CoreNewsEntry[] news;
	
	}

public class CoreNewsEntry{
	
	[XmlElement("Paragraph")]
	public CoreLanguageParagraph[] paragraphs = new CoreLanguageParagraph[0];
	[XmlAttribute("date")]
	public string date;
	[XmlAttribute("relevance")]
	public string relevance;
	
	/// <summary>
	/// relevance is comma-separated and each item is compared exactly, so "all, app" fails on the
	/// space. An entry with no relevance is never relevant.
	/// </summary>
	public bool IsRelevant(){
		if(relevance != null){
			string[] types = relevance.Split(',');
			foreach(string type in types){
				if(type == "all" || type == ClassSupplier.GetStaticFieldOfClass("CoreBaseData","applicationName",null).ToString()){
					return true;
					}
				}
			}
		return false;
		}
	}
