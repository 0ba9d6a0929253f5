/*
 * A string-keyed parameter dictionary with an overwriting add, a keep-first add, and a key:value
 * text dump.
 */
using UnityEngine;

public class WebConnectParams : System.Collections.Generic.Dictionary<string, object> 
{
	public WebConnectParams()
	{
	}

	//setParam
	public void forceAdd ( string iKey , object iObject )
	{
		if ( this.ContainsKey ( iKey ) )
		{
			this.Remove ( iKey );
		}
		this.Add ( iKey, iObject );
	}
	//tryAdd
	public void tryAdd( string iKey , object iObject )
	{
		if ( this.ContainsKey ( iKey ) )
		{
			return;
		}
		this.Add ( iKey, iObject );
	}

    public string joinString( string iSeparator = ",")
    {
        string aText = string.Empty;

        foreach (string str in this.Keys)
        {
            aText += str;
            aText += ":";
            aText += this[str];
            // The separator follows every pair, including the last, so {a:1,b:2} gives "a:1,b:2,".
            aText += iSeparator;
        }

        return aText;
    }
}
