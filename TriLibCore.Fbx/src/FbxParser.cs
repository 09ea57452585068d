using Antlr4.Runtime;

namespace TriLibCore.Fbx {
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.7")]
[System.CLSCompliant(false)]
public class FbxParser : Antlr4.Runtime.Parser
{
	protected static Antlr4.Runtime.Dfa.DFA[] decisionToDFA;
	protected static Antlr4.Runtime.Atn.PredictionContextCache sharedContextCache = new Antlr4.Runtime.Atn.PredictionContextCache();
	public const int
		T__0=1, T__1=2, T__2=3, T__3=4, T__4=5, T__5=6, IDENTIFIER=7, CHARACTER=8, 
		INTEGER=9, FLOAT=10, STRING=11, WS=12, COMMENT=13, QNAN=14;
	public const int
		RULE_document = 0, RULE_nodeList = 1, RULE_array = 2, RULE_node = 3, RULE_dataList = 4, 
		RULE_dataValue = 5;
	public static readonly string[] ruleNames = {
		"document", "nodeList", "array", "node", "dataList", "dataValue"
	};

	private static readonly string[] _LiteralNames = {
		null, "':'", "'*'", "'{'", "'a'", "'}'", "','", null, null, null, null, 
		null, null, null, "'#QNAN'"
	};
	private static readonly string[] _SymbolicNames = {
		null, null, null, null, null, null, null, "IDENTIFIER", "CHARACTER", "INTEGER", 
		"FLOAT", "STRING", "WS", "COMMENT", "QNAN"
	};
	public static readonly Antlr4.Runtime.IVocabulary DefaultVocabulary = new Antlr4.Runtime.Vocabulary(_LiteralNames, _SymbolicNames);

	[Antlr4.Runtime.Misc.NotNull]
	public override Antlr4.Runtime.IVocabulary Vocabulary
	{
		get
		{
			return DefaultVocabulary;
		}
	}

	public override string GrammarFileName { get { return "Fbx.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return new string(_serializedATN); } }

	static FbxParser() {
		decisionToDFA = new Antlr4.Runtime.Dfa.DFA[_ATN.NumberOfDecisions];
		for (int i = 0; i < _ATN.NumberOfDecisions; i++) {
			decisionToDFA[i] = new Antlr4.Runtime.Dfa.DFA(_ATN.GetDecisionState(i), i);
		}
	}

		public FbxParser(Antlr4.Runtime.ITokenStream input)
		: this(input, System.Console.Out, System.Console.Error) { }

		public FbxParser(Antlr4.Runtime.ITokenStream input, System.IO.TextWriter output, System.IO.TextWriter errorOutput)
		: base(input, output, errorOutput)
	{
		Interpreter = new Antlr4.Runtime.Atn.ParserATNSimulator(this, _ATN, decisionToDFA, sharedContextCache);
	}
	public class DocumentContext : Antlr4.Runtime.ParserRuleContext {
		public NodeListContext nodeList() {
			return GetRuleContext<NodeListContext>(0);
		}
		public DocumentContext(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_document; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.EnterDocument(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.ExitDocument(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IFbxVisitor<TResult> typedVisitor = visitor as IFbxVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDocument(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public DocumentContext document() {
		DocumentContext _localctx = new DocumentContext(Context, State);
		EnterRule(_localctx, 0, RULE_document);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 13;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if (_la==IDENTIFIER) {
				{
				State = 12; nodeList();
				}
			}

			}
		}
		catch (Antlr4.Runtime.RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public class NodeListContext : Antlr4.Runtime.ParserRuleContext {
		public ArrayContext[] array() {
			return GetRuleContexts<ArrayContext>();
		}
		public ArrayContext array(int i) {
			return GetRuleContext<ArrayContext>(i);
		}
		public NodeContext[] node() {
			return GetRuleContexts<NodeContext>();
		}
		public NodeContext node(int i) {
			return GetRuleContext<NodeContext>(i);
		}
		public NodeListContext(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_nodeList; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.EnterNodeList(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.ExitNodeList(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IFbxVisitor<TResult> typedVisitor = visitor as IFbxVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitNodeList(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public NodeListContext nodeList() {
		NodeListContext _localctx = new NodeListContext(Context, State);
		EnterRule(_localctx, 2, RULE_nodeList);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 17;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			do {
				{
				State = 17;
				ErrorHandler.Sync(this);
				switch ( Interpreter.AdaptivePredict(TokenStream, 1, Context) ) {
				case 1:
					{
					State = 15; array();
					}
					break;
				case 2:
					{
					State = 16; node();
					}
					break;
				}
				}
				State = 19;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
			} while (_la==IDENTIFIER );
			}
		}
		catch (Antlr4.Runtime.RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public class ArrayContext : Antlr4.Runtime.ParserRuleContext {
		public Antlr4.Runtime.Tree.ITerminalNode IDENTIFIER() { return GetToken(FbxParser.IDENTIFIER, 0); }
		public Antlr4.Runtime.Tree.ITerminalNode INTEGER() { return GetToken(FbxParser.INTEGER, 0); }
		public DataListContext dataList() {
			return GetRuleContext<DataListContext>(0);
		}
		public ArrayContext(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_array; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.EnterArray(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.ExitArray(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IFbxVisitor<TResult> typedVisitor = visitor as IFbxVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitArray(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public ArrayContext array() {
		ArrayContext _localctx = new ArrayContext(Context, State);
		EnterRule(_localctx, 4, RULE_array);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 21; Match(IDENTIFIER);
			State = 22; Match(T__0);
			State = 23; Match(T__1);
			State = 24; Match(INTEGER);
			State = 25; Match(T__2);
			State = 29;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if (_la==T__3) {
				{
				State = 26; Match(T__3);
				State = 27; Match(T__0);
				State = 28; dataList();
				}
			}

			State = 31; Match(T__4);
			}
		}
		catch (Antlr4.Runtime.RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public class NodeContext : Antlr4.Runtime.ParserRuleContext {
		public Antlr4.Runtime.Tree.ITerminalNode IDENTIFIER() { return GetToken(FbxParser.IDENTIFIER, 0); }
		public DataListContext dataList() {
			return GetRuleContext<DataListContext>(0);
		}
		public NodeListContext nodeList() {
			return GetRuleContext<NodeListContext>(0);
		}
		public NodeContext(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_node; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.EnterNode(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.ExitNode(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IFbxVisitor<TResult> typedVisitor = visitor as IFbxVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitNode(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public NodeContext node() {
		NodeContext _localctx = new NodeContext(Context, State);
		EnterRule(_localctx, 6, RULE_node);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 33; Match(IDENTIFIER);
			State = 34; Match(T__0);
			State = 36;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << CHARACTER) | (1L << INTEGER) | (1L << FLOAT) | (1L << STRING))) != 0)) {
				{
				State = 35; dataList();
				}
			}

			State = 43;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			if (_la==T__2) {
				{
				State = 38; Match(T__2);
				State = 40;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
				if (_la==IDENTIFIER) {
					{
					State = 39; nodeList();
					}
				}

				State = 42; Match(T__4);
				}
			}

			}
		}
		catch (Antlr4.Runtime.RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public class DataListContext : Antlr4.Runtime.ParserRuleContext {
		public DataValueContext[] dataValue() {
			return GetRuleContexts<DataValueContext>();
		}
		public DataValueContext dataValue(int i) {
			return GetRuleContext<DataValueContext>(i);
		}
		public DataListContext(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_dataList; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.EnterDataList(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.ExitDataList(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IFbxVisitor<TResult> typedVisitor = visitor as IFbxVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDataList(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public DataListContext dataList() {
		DataListContext _localctx = new DataListContext(Context, State);
		EnterRule(_localctx, 8, RULE_dataList);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 45; dataValue();
			State = 50;
			ErrorHandler.Sync(this);
			_la = TokenStream.LA(1);
			while (_la==T__5) {
				{
				{
				State = 46; Match(T__5);
				State = 47; dataValue();
				}
				}
				State = 52;
				ErrorHandler.Sync(this);
				_la = TokenStream.LA(1);
			}
			}
		}
		catch (Antlr4.Runtime.RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public class DataValueContext : Antlr4.Runtime.ParserRuleContext {
		public Antlr4.Runtime.Tree.ITerminalNode STRING() { return GetToken(FbxParser.STRING, 0); }
		public Antlr4.Runtime.Tree.ITerminalNode INTEGER() { return GetToken(FbxParser.INTEGER, 0); }
		public Antlr4.Runtime.Tree.ITerminalNode FLOAT() { return GetToken(FbxParser.FLOAT, 0); }
		public Antlr4.Runtime.Tree.ITerminalNode CHARACTER() { return GetToken(FbxParser.CHARACTER, 0); }
		public DataValueContext(Antlr4.Runtime.ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_dataValue; } }
		public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.EnterDataValue(this);
		}
		public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
			IFbxListener typedListener = listener as IFbxListener;
			if (typedListener != null) typedListener.ExitDataValue(this);
		}
		public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
			IFbxVisitor<TResult> typedVisitor = visitor as IFbxVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDataValue(this);
			else return visitor.VisitChildren(this);
		}
	}

	[RuleVersion(0)]
	public DataValueContext dataValue() {
		DataValueContext _localctx = new DataValueContext(Context, State);
		EnterRule(_localctx, 10, RULE_dataValue);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 53;
			_la = TokenStream.LA(1);
			if ( !((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << CHARACTER) | (1L << INTEGER) | (1L << FLOAT) | (1L << STRING))) != 0)) ) {
			ErrorHandler.RecoverInline(this);
			}
			else {
				ErrorHandler.ReportMatch(this);
			    Consume();
			}
			}
		}
		catch (Antlr4.Runtime.RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	private static char[] _serializedATN = {
		'\u0003', '\u608B', '\uA72A', '\u8133', '\uB9ED', '\u417C', '\u3BE7', '\u7786', '\u5964', '\u0003', '\u0010', ':', '\u0004', '\u0002', '\t', '\u0002', '\u0004', '\u0003', '\t', '\u0003', 
		'\u0004', '\u0004', '\t', '\u0004', '\u0004', '\u0005', '\t', '\u0005', '\u0004', '\u0006', '\t', '\u0006', '\u0004', '\u0007', '\t', '\u0007', '\u0003', '\u0002', '\u0005', '\u0002', 
		'\u0010', '\n', '\u0002', '\u0003', '\u0003', '\u0003', '\u0003', '\u0006', '\u0003', '\u0014', '\n', '\u0003', '\r', '\u0003', '\u000E', '\u0003', '\u0015', '\u0003', '\u0004', '\u0003', 
		'\u0004', '\u0003', '\u0004', '\u0003', '\u0004', '\u0003', '\u0004', '\u0003', '\u0004', '\u0003', '\u0004', '\u0003', '\u0004', '\u0005', '\u0004', ' ', '\n', '\u0004', '\u0003', '\u0004', 
		'\u0003', '\u0004', '\u0003', '\u0005', '\u0003', '\u0005', '\u0003', '\u0005', '\u0005', '\u0005', '\'', '\n', '\u0005', '\u0003', '\u0005', '\u0003', '\u0005', '\u0005', '\u0005', '+', 
		'\n', '\u0005', '\u0003', '\u0005', '\u0005', '\u0005', '.', '\n', '\u0005', '\u0003', '\u0006', '\u0003', '\u0006', '\u0003', '\u0006', '\u0007', '\u0006', '3', '\n', '\u0006', 
		'\u000C', '\u0006', '\u000E', '\u0006', '6', '\u000B', '\u0006', '\u0003', '\u0007', '\u0003', '\u0007', '\u0003', '\u0007', '\u0002', '\u0002', '\u0008', '\u0002', '\u0004', '\u0006', '\u0008', 
		'\n', '\u000C', '\u0002', '\u0003', '\u0003', '\u0002', '\n', '\r', '\u0002', ';', '\u0002', '\u000F', '\u0003', '\u0002', '\u0002', '\u0002', '\u0004', '\u0013', '\u0003', '\u0002', 
		'\u0002', '\u0002', '\u0006', '\u0017', '\u0003', '\u0002', '\u0002', '\u0002', '\u0008', '#', '\u0003', '\u0002', '\u0002', '\u0002', '\n', '/', '\u0003', '\u0002', '\u0002', '\u0002', 
		'\u000C', '7', '\u0003', '\u0002', '\u0002', '\u0002', '\u000E', '\u0010', '\u0005', '\u0004', '\u0003', '\u0002', '\u000F', '\u000E', '\u0003', '\u0002', '\u0002', '\u0002', '\u000F', '\u0010', 
		'\u0003', '\u0002', '\u0002', '\u0002', '\u0010', '\u0003', '\u0003', '\u0002', '\u0002', '\u0002', '\u0011', '\u0014', '\u0005', '\u0006', '\u0004', '\u0002', '\u0012', '\u0014', '\u0005', '\u0008', 
		'\u0005', '\u0002', '\u0013', '\u0011', '\u0003', '\u0002', '\u0002', '\u0002', '\u0013', '\u0012', '\u0003', '\u0002', '\u0002', '\u0002', '\u0014', '\u0015', '\u0003', '\u0002', '\u0002', '\u0002', 
		'\u0015', '\u0013', '\u0003', '\u0002', '\u0002', '\u0002', '\u0015', '\u0016', '\u0003', '\u0002', '\u0002', '\u0002', '\u0016', '\u0005', '\u0003', '\u0002', '\u0002', '\u0002', '\u0017', '\u0018', 
		'\u0007', '\t', '\u0002', '\u0002', '\u0018', '\u0019', '\u0007', '\u0003', '\u0002', '\u0002', '\u0019', '\u001A', '\u0007', '\u0004', '\u0002', '\u0002', '\u001A', '\u001B', '\u0007', '\u000B', 
		'\u0002', '\u0002', '\u001B', '\u001F', '\u0007', '\u0005', '\u0002', '\u0002', '\u001C', '\u001D', '\u0007', '\u0006', '\u0002', '\u0002', '\u001D', '\u001E', '\u0007', '\u0003', '\u0002', '\u0002', 
		'\u001E', ' ', '\u0005', '\n', '\u0006', '\u0002', '\u001F', '\u001C', '\u0003', '\u0002', '\u0002', '\u0002', '\u001F', ' ', '\u0003', '\u0002', '\u0002', '\u0002', ' ', '!', 
		'\u0003', '\u0002', '\u0002', '\u0002', '!', '"', '\u0007', '\u0007', '\u0002', '\u0002', '"', '\u0007', '\u0003', '\u0002', '\u0002', '\u0002', '#', '$', '\u0007', '\t', 
		'\u0002', '\u0002', '$', '&', '\u0007', '\u0003', '\u0002', '\u0002', '%', '\'', '\u0005', '\n', '\u0006', '\u0002', '&', '%', '\u0003', '\u0002', '\u0002', '\u0002', 
		'&', '\'', '\u0003', '\u0002', '\u0002', '\u0002', '\'', '-', '\u0003', '\u0002', '\u0002', '\u0002', '(', '*', '\u0007', '\u0005', '\u0002', '\u0002', ')', '+', 
		'\u0005', '\u0004', '\u0003', '\u0002', '*', ')', '\u0003', '\u0002', '\u0002', '\u0002', '*', '+', '\u0003', '\u0002', '\u0002', '\u0002', '+', ',', '\u0003', '\u0002', 
		'\u0002', '\u0002', ',', '.', '\u0007', '\u0007', '\u0002', '\u0002', '-', '(', '\u0003', '\u0002', '\u0002', '\u0002', '-', '.', '\u0003', '\u0002', '\u0002', '\u0002', 
		'.', '\t', '\u0003', '\u0002', '\u0002', '\u0002', '/', '4', '\u0005', '\u000C', '\u0007', '\u0002', '0', '1', '\u0007', '\u0008', '\u0002', '\u0002', '1', '3', 
		'\u0005', '\u000C', '\u0007', '\u0002', '2', '0', '\u0003', '\u0002', '\u0002', '\u0002', '3', '6', '\u0003', '\u0002', '\u0002', '\u0002', '4', '2', '\u0003', '\u0002', 
		'\u0002', '\u0002', '4', '5', '\u0003', '\u0002', '\u0002', '\u0002', '5', '\u000B', '\u0003', '\u0002', '\u0002', '\u0002', '6', '4', '\u0003', '\u0002', '\u0002', '\u0002', 
		'7', '8', '\t', '\u0002', '\u0002', '\u0002', '8', '\r', '\u0003', '\u0002', '\u0002', '\u0002', '\n', '\u000F', '\u0013', '\u0015', '\u001F', '&', '*', '-', 
		'4'
	};

	public static readonly Antlr4.Runtime.Atn.ATN _ATN =
		new Antlr4.Runtime.Atn.ATNDeserializer().Deserialize(_serializedATN);
}
} // namespace TriLibCore.Fbx
