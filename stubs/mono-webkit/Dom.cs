// The stand-in engine's document: elements found by id keep their text and
// attributes; scripts are printed, not run. Members nothing here calls throw.
using System;
using System.Collections.Generic;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class Node : INode
    {
        public virtual NodeType Type { get { throw new NotSupportedException(); } }
        public virtual IDocument Owner { get { throw new NotSupportedException(); } }
        public IAttributeCollection Attributes { get { throw new NotSupportedException(); } }
        public INodeList ChildNodes { get { throw new NotSupportedException(); } }
        public INode FirstChild { get { throw new NotSupportedException(); } }
        public INode LastChild { get { throw new NotSupportedException(); } }
        public INode Next { get { throw new NotSupportedException(); } }
        public INode Previous { get { throw new NotSupportedException(); } }
        public INode Parent { get { throw new NotSupportedException(); } }
        public string LocalName { get { throw new NotSupportedException(); } }
        public IntPtr AccessibleObject { get { throw new NotSupportedException(); } }
        public string Value { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public INode InsertBefore(INode newChild, INode refChild) { throw new NotSupportedException(); }
        public INode ReplaceChild(INode newChild, INode oldChild) { throw new NotSupportedException(); }
        public INode RemoveChild(INode child) { throw new NotSupportedException(); }
        public INode AppendChild(INode child) { throw new NotSupportedException(); }
        public void FireEvent(string eventName) { throw new NotSupportedException(); }
        public void AttachEventHandler(string eventName, EventHandler handler) { throw new NotSupportedException(); }
        public void DetachEventHandler(string eventName, EventHandler handler) { throw new NotSupportedException(); }
        public void AttachEventHandler(string eventName, Delegate handler) { throw new NotSupportedException(); }
        public void DetachEventHandler(string eventName, Delegate handler) { throw new NotSupportedException(); }

#pragma warning disable 67 // DOM events never happen here
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown,
            MouseEnter, MouseLeave, MouseMove, MouseOver, MouseUp, OnFocus, OnBlur;
#pragma warning restore 67
    }

    public class Document : Node, IDocument
    {
        readonly Dictionary<string, Element> elements = new Dictionary<string, Element>();

        public Document(string url) { Url = url; }

        public string Url { get; private set; }
        public string Title { get { return ""; } set { throw new NotSupportedException(); } }
        public IDocumentType DocType { get { return null; } }
        public override NodeType Type { get { return NodeType.Document; } }
        public override IDocument Owner { get { return this; } }

        /// <summary>
        /// An unknown id gets a new empty element here, where a browser DOM gives null.
        /// </summary>
        public IElement GetElementById(string id)
        {
            Element element;
            if (!elements.TryGetValue(id, out element))
                elements[id] = element = new Element(this, id);
            return element;
        }

        public string InvokeScript(string script)
        {
            WebBrowser.Print("script: " + script);
            return null;
        }


        public IElement Active { get { throw new NotSupportedException(); } }
        public IElementCollection Anchors { get { throw new NotSupportedException(); } }
        public IElementCollection Applets { get { throw new NotSupportedException(); } }
        public IElement Body { get { throw new NotSupportedException(); } }
        public IElement DocumentElement { get { throw new NotSupportedException(); } }
        public string Domain { get { throw new NotSupportedException(); } }
        public IElementCollection Forms { get { throw new NotSupportedException(); } }
        public IElementCollection Images { get { throw new NotSupportedException(); } }
        public IDOMImplementation Implementation { get { throw new NotSupportedException(); } }
        public IElementCollection Links { get { throw new NotSupportedException(); } }
        public IStylesheetList Stylesheets { get { throw new NotSupportedException(); } }
        public IWindow Window { get { throw new NotSupportedException(); } }
        public string ActiveLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string Background { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string BackColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string Charset { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string Cookie { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string ForeColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string LinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string VisitedLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IElement CreateElement(string tagName) { throw new NotSupportedException(); }
        public IAttribute CreateAttribute(string name) { throw new NotSupportedException(); }
        public IElement GetElement(int x, int y) { throw new NotSupportedException(); }
        public IElementCollection GetElementsByTagName(string id) { throw new NotSupportedException(); }
        public void Write(string text) { throw new NotSupportedException(); }
#pragma warning disable 67
        public event EventHandler LoadStopped;
#pragma warning restore 67
    }

    public class Element : Node, IElement
    {
        readonly Document owner;
        readonly string id;
        readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        string innerText = "", innerHtml = "";

        public Element(Document owner, string id)
        {
            this.owner = owner;
            this.id = id;
            attributes["id"] = id;
        }

        void Printed(string what, string value)
        {
            WebBrowser.Print("set " + id + "." + what + " = " + value);
        }

        public string InnerText { get { return innerText; } set { innerText = value; Printed("InnerText", value); } }
        public string InnerHTML { get { return innerHtml; } set { innerHtml = value; Printed("InnerHTML", value); } }

        public string GetAttribute(string name)
        {
            string value;
            return attributes.TryGetValue(name, out value) ? value : "";
        }

        public bool HasAttribute(string name) { return attributes.ContainsKey(name); }

        public void SetAttribute(string name, string value)
        {
            attributes[name] = value;
            Printed(name, value);
        }

        public override NodeType Type { get { return NodeType.Element; } }
        public override IDocument Owner { get { return owner; } }

        public IElementCollection All { get { throw new NotSupportedException(); } }
        public IElementCollection Children { get { throw new NotSupportedException(); } }
        public int ClientWidth { get { throw new NotSupportedException(); } }
        public int ClientHeight { get { throw new NotSupportedException(); } }
        public int ScrollHeight { get { throw new NotSupportedException(); } }
        public int ScrollWidth { get { throw new NotSupportedException(); } }
        public int ScrollLeft { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int ScrollTop { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int OffsetHeight { get { throw new NotSupportedException(); } }
        public int OffsetWidth { get { throw new NotSupportedException(); } }
        public int OffsetLeft { get { throw new NotSupportedException(); } }
        public int OffsetTop { get { throw new NotSupportedException(); } }
        public IElement OffsetParent { get { throw new NotSupportedException(); } }
        public string OuterText { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string OuterHTML { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string Style { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int TabIndex { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string TagName { get { throw new NotSupportedException(); } }
        public System.IO.Stream ContentStream { get { throw new NotSupportedException(); } }
        public bool Disabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IElement AppendChild(IElement child) { throw new NotSupportedException(); }
        public void Blur() { throw new NotSupportedException(); }
        public void Focus() { throw new NotSupportedException(); }
        public IElementCollection GetElementsByTagName(string id) { throw new NotSupportedException(); }
        public void ScrollIntoView(bool alignWithTop) { throw new NotSupportedException(); }
    }
}
