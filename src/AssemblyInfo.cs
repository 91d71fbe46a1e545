using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

// アセンブリに関する一般情報は以下の属性セットを使用して制御されます。
// アセンブリに関連付けられている情報を変更するにはこれらの属性値を変更してください。
[assembly: AssemblyTitle("CuFOS")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("CuFOS")]
[assembly: AssemblyCopyright("Copyright ©  2019")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// ComVisible を false に設定すると、その型はこのアセンブリ内で COM コンポーネントから 
// 参照不可能になります。COM からこのアセンブリ内の型にアクセスする場合は、
// その型の ComVisible 属性を true に設定してください。
[assembly: ComVisible(false)]

[assembly: ThemeInfo(
    ResourceDictionaryLocation.None, //テーマ固有リソース ディクショナリが置かれている場所
    //(リソースがページ、
    //またはアプリケーション リソース ディクショナリにない場合に使用されます)
    ResourceDictionaryLocation.SourceAssembly //ジェネリック リソース ディクショナリが置かれている場所
    //(テーマ固有のリソース ディクショナリにリソースが見つからない場合に使用されます)
)]


//アセンブリのバージョン情報は以下の 4 つの値で構成されています:
//
//      メジャー バージョン
//      マイナー バージョン 
//      ビルド番号
//      Revision
//
[assembly: AssemblyVersion("1.0.0.1")]
[assembly: AssemblyFileVersion("1.0.0.1")]
