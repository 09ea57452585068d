grammar Fbx;

document
    : nodeList?
    ;

nodeList
    : (array | node)+
    ;

array
    : IDENTIFIER ':' '*' INTEGER '{' ('a' ':' dataList)? '}'
    ;

node
    : IDENTIFIER ':' dataList? ('{' nodeList? '}')?
    ;

dataList
    : dataValue (',' dataValue)*
    ;

dataValue
    : STRING
    | INTEGER
    | FLOAT
    | CHARACTER
    ;

IDENTIFIER
    : [a-zA-Z_] [a-zA-Z0-9_]+
    | [a-zA-Z_] {InputStream.LA(1) == ':'}?
    ;

CHARACTER
    : [a-zA-Z]
    ;

INTEGER
    : '-'? [0-9]+
    ;

FLOAT
    : '-'? ([0-9]+ '.' [0-9]* | '.' [0-9]+) EXPONENT?
    | '-'? [0-9]+ EXPONENT
    ;

STRING
    : '"' ~["]* '"'
    ;

WS
    : [ \t\r\n]+ -> skip
    ;

COMMENT
    : ';' ~[\r\n]* -> skip
    ;

QNAN
    : '#QNAN'
    ;

fragment EXPONENT
    : [eE] [+-]? [0-9]+
    ;
