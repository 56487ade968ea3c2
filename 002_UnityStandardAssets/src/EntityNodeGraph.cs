/*
 * Exports the node graph to a Lua file that returns a table of nodes. ExportLua resets every
 * node's link lists and index and allows at most one RootNode. NodePort2String then walks from
 * that root through each node's child port, numbering each node on its first visit and recording
 * parent and child index pairs. It appends every node's text after the text of its descendants,
 * and the result is written under Outpath with the name from FileName.
 */
using System.Collections.Generic;
using UnityEngine;
using XNodeEditor;
using XNodeEditor.Examples;
using System;
using XNode;
using System.Text;
using System.IO;

[CreateAssetMenu]
public class EntityNodeGraph : NodeGraph
{
	private string fileName = "";
	public string FileName
	{
		get
		{
			// A graph with no nodes is written as unknow.lua instead of under the asset's name.
			if(nodes != null && nodes.Count > 0)
			{
				fileName = Path.GetFileNameWithoutExtension(name);
			}
			else
			{
				fileName = "unknow";
			}
			return fileName;
		}
	}
	
	public string Outpath
	{
		get
		{
			return Application.dataPath + "/../A_Scripts/Lua/game/modules/pelviza/config/bt/";
		}
	}

   	public override void ExportLua()
    {
		// Restarting the counter gives the first numbered node index 1, so an index of 0 can mean
		// the node has not been visited yet.
		guid  = 0;
		var mydata = new System.Text.StringBuilder();
		 Node rootport = null;
         foreach (var node in nodes)
         {
             if (node.GetType() == typeof(RootNode))
             {
			     if (rootport != null)
			    {
				   Debug.LogError("不能有两个root");
				   return;
			    }
			    rootport = node;
             }
             // Links from an earlier export are discarded here, and index 0 marks the node as
             // unvisited for NodePort2String.
             node.parentIdxs = new List<int>();
             node.childIdxs = new List<int>();
             node.index = 0;
         }
		 NodeDataFormat.StringAppend(mydata, "local tab = ", 0);
		 NodeDataFormat.StringAppend(mydata, "{",0);
		 NodeDataFormat.StringAppend(mydata, "nodes = ", 1);
		 NodeDataFormat.StringAppend(mydata, "{",1);
		 // Without a RootNode the nodes table is written empty.
		 if(rootport != null)
		 	NodePort2String(rootport,mydata);//从此节点向下索引
		 NodeDataFormat.StringAppend(mydata, "}",1);
		 NodeDataFormat.StringAppend(mydata, "}",0);
		 NodeDataFormat.StringAppend(mydata, "return tab", 0);
		 if(!Directory.Exists(Outpath))
		 {
		 	Directory.CreateDirectory(Outpath);
		 }
		 System.IO.File.WriteAllText(Outpath + this.FileName + ".lua", mydata.ToString());
    }
	private int guid=0;
	/// <summary>
	/// This pre-increments, so successive reads after a reset return 1, 2, 3 and so on.
	/// </summary>
	private int GUID
	{
		get
		{
			return ++guid;
		}
	}
	
	private void NodePort2String(Node node,StringBuilder stringbuilder)
	{
		bool hasindex = false;
		if(node.index==0)
		{
			node.index = GUID;
		}
		else{
			hasindex = true;
		}
				
        NodePort port = node.GetInputPort("parentIdxs");
		int count = port.ConnectionCount;
		var list= port.GetConnections();
		for(int i =0;i<count;i++)
		{
		    var p = list[i].node;
			// A parent still at index 0 is linked later, once it has been numbered and its own
			// recursion reaches this node again.
			if(p.index != 0 && !p.childIdxs.Contains(node.index) )//避免出现环路时无限递归下去
			{
				p.childIdxs.Add(node.index);
				node.parentIdxs.Add(p.index);
			}
		}
		// A node that was already numbered only gains the new parent links, so its subtree and its
		// text are not emitted twice.
		if(hasindex)				
		{
			return;
		}
		port = node.GetOutputPort("childIdxs");
		count = port.ConnectionCount;
		list= port.GetConnections();
		for(int i =0;i<count;i++)
		{
			var p = list[i].node;
			NodePort2String(p,stringbuilder);
			
		}
		// The node's text is appended after the recursive calls, so it follows its children and
		// the root comes last. For example, the root gets 1 and its first child gets 2, and the
		// child's text is written before the root's.
		stringbuilder.Append(node.ToString());

	}
	
}
