using System.Collections.ObjectModel;
using DRAVEVIO.TELNEREX.Model.Mapping;
using GalaSoft.MvvmLight;

namespace DRAVEVIO.TELNEREX.Model.Testing
{
   /// <summary>
   /// Container test instance <see cref="DRAVEVIO.TELNEREX.Model.Testing.TestObject"/>
   /// which are tested in context of a certain <see cref="DRAVEVIO.TELNEREX.Model.Mapping.IMapping"/>.
   /// </summary>
   public class TestSuite : ObservableObject
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="DRAVEVIO.TELNEREX.Model.Testing.TestSuite"/> class.
      /// </summary>
      public TestSuite()
      {
         Name  = string.Empty;
         Tests = new ObservableCollection<TestObject>();
      }

      /// <summary>
      /// User-entered name for the test suite.
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// The mapping object these tests are being run for.
      /// </summary>
      public IMappingObject MappingObject { get; set; }

      /// <summary>
      /// All tests in the suite.
      /// </summary>
      public ObservableCollection<TestObject> Tests { get; private set; }


      /// <summary>
      /// Run all tests in the suite using a <c>evaluationStrategy</c>.
      /// </summary>
      /// <param name="evaluationStrategy">The <see cref="DRAVEVIO.TELNEREX.Model.Mapping.IEvaluationStrategy"/>
      /// to use for the suite.</param>
      public void RunTests(IEvaluationStrategy evaluationStrategy)
      {
         foreach (var test in Tests)
         {
            test.RunTest(evaluationStrategy);
         }
      }

      /// <summary>
      /// Add a <see cref="DRAVEVIO.TELNEREX.Model.Testing.TestObject"/> to the suite.
      /// </summary>
      /// <param name="test">The test to add.</param>
      public void AddTest(TestObject test)
      {
         // The parent link is set before adding so that handlers reacting to the collection change
         // already see the owning suite.
         test.Parent = this;

         Tests.Add(test);

         // The collection raises its own change events; this extra notification is for bindings on
         // the Tests property itself, such as the test count.
         RaisePropertyChanged(() => Tests);
      }

      /// <summary>
      /// Remove a <see cref="DRAVEVIO.TELNEREX.Model.Testing.TestObject"/> from the suite.
      /// </summary>
      /// <param name="test">The test to remove.</param>
      public void RemoveTest(TestObject test)
      {
         // Removing does not clear the test's parent link.
         Tests.Remove(test);

         RaisePropertyChanged(() => Tests);
      }

      /// <summary>
      /// Create a copy of the suite as a complete, deep copy (new <see cref="DRAVEVIO.TELNEREX.Model.Testing.TestSuite"/>
      /// with new <see cref="DRAVEVIO.TELNEREX.Model.Testing.TestObject"/> instances, etc.).
      /// </summary>
      public TestSuite Copy(IMappingObject mappingObject)
      {
         // The copy is bound to the given mapping object rather than the original one.
         var testSuite = new TestSuite  {Name = Name, MappingObject = mappingObject};

         foreach (var test in Tests)
         {
            // Each test is copied for the new mapping object and re-parented through AddTest.
            testSuite.AddTest(test.Copy(mappingObject));
         }

         return testSuite;
      }
   }
}
