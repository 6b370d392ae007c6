cd %~dp0
grmon-eval -uart com2 -c ./command.txt
